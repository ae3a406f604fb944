/*
 * Base for services that talk to the attendance API: it builds correlation headers, sends HTTP
 * requests that report failures as a Resultado instead of throwing, loads session data into a
 * session, and writes optional audit logs. Connection attempts enter through IniciarConexao and
 * are gated by process-wide state in EstadoServico and SituacaoConexao: an in-progress flag, the
 * last attempt time and a failure flag. ExecutarConexao reuses a stored token or logs in and loads
 * session data, and FinalizarConexao always restores the group status and clears the in-progress
 * flag. Conexao, ControleGrupo and Contexto must be set first, as most uses don't check them for
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using atendimento.Enums;
using Comunicacao;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Dados;
using Nucleo;
using Recursos;

namespace Servicos
{
    /// <summary>
    /// Classe base de todos os serviços.
    /// </summary>
    public abstract class ServicoBase
    {
        /// <summary>
        /// Tempo de vida máximo de sessão em segundos (1 minuto).
        /// </summary>
        protected const long TempoVidaSessaoSegundos = 60L;

        /// <summary>
        /// Tempo de bloqueio em segundos (30 segundos).
        /// </summary>
        protected const long TempoBloqueioSegundos = 30L;

        /// <summary>
        /// Tempo máximo de vida da sessão para disparar notificação no sino de 
        /// notificação (1 minuto).
        /// </summary>
        protected const long TempoNotificacaoSessaoSegundos = 60L;

        /// <summary>
        /// Tempo de limpeza de logs em dias.
        /// </summary>
        protected const long DiasLimpezaLogs = 1L;

        /// <summary>
        /// Tempo de retenção de logs em dias (indefinidamente).
        /// </summary>
        protected const long DiasRetencaoLogs = -1L;

        /// <summary>
        /// Nome do header gerador do identificador de execução.
        /// </summary>
        protected const string HeaderCallId = "x-call-id";

        /// <summary>
        /// Nome do header do identificador do usuário gerente.
        /// </summary>
        protected const string HeaderUserId = "x-user-id";

        /// <summary>
        /// Nome do header do identificador de rastreabilidade.
        /// </summary>
        protected const string HeaderChainId = "x-chain-id";

        /// <summary>
        /// Nome do header do identificador de contexto.
        /// </summary>
        protected const string HeaderCompanyId = "x-company-id";

        /// <summary>
        /// Nome de header de identificador de sessão.
        /// </summary>
        protected const string HeaderSessionId = "x-session-id";

        /// <summary>
        /// Mensagem emitida quando o UberAdmin não é concedido no login do
        /// usuário gerente.
        /// </summary>
        private const string MensagemLoginGerenteInvalido = @"Login do usuário GERENTE inválido: UberAdmin não " +
                                   "concedido no retorno do /sessions. As permissões (FRPs) não foram " +
                                   @"aplicadas e as do último login válido foram mantidas.";

        /// <summary>
        /// Variável de controle indicador se deseja ativar o log detalhado de
        /// execução.
        /// </summary>
        private static bool logDetalhado;

        /// <summary>
        /// Variável de controle indicador se está sendo executado algum debug.
        /// </summary>
        private static bool emDepuracao;

        /// <summary>
        /// Conexão com banco de dados.
        /// São atribuídas todas as conexões dos servidores na classe de
        /// execução do serviço.
        /// </summary>
        private MultiConexaoSybase conexao;

        /// <summary>
        /// Controle do grupo de execução.
        /// </summary>
        private ControleGrupoExecucao controleGrupo;

        /// <summary>
        /// Configuração do site a ser utilizado pelo serviço.
        /// </summary>
        public ConfiguracaoSite Site;

        /// <summary>
        /// Configuração do contexto a ser utilizado pelo serviço.
        /// </summary>
        private ContextoExecucao contexto;

        /// <summary>
        /// Command text built by MontarLogDadosSessao after session data loads, and executed by
        /// GravarLogs only while detailed logging is on.
        /// </summary>
        private string comandoLogDadosSessao;

        /// <summary>
        /// Command text built by MontarLogExecucao after a successful login, and executed by
        /// GravarLogs whenever debugging is on.
        /// </summary>
        private string comandoLogExecucao;

        /// <summary>
        /// Static, so the flag is shared by every service in the process; CarregarDadosSessao turns
        /// it on after any 200 response and nothing shown turns it back off.
        /// </summary>
        public static bool LogDetalhadoAtivo()
        {
            return logDetalhado;
        }

        public static void DefinirLogDetalhado(bool ativo)
        {
            logDetalhado = ativo;
        }

        /// <summary>
        /// Master gate for GravarLogs: while false nothing is written, whatever the detailed flag
        /// says.
        /// </summary>
        public static bool DepuracaoAtiva()
        {
            return emDepuracao;
        }

        public static void DefinirDepuracao(bool ativo)
        {
            emDepuracao = ativo;
        }

        public MultiConexaoSybase Conexao()
        {
            return conexao;
        }

        public void DefinirConexao(MultiConexaoSybase valor)
        {
            conexao = valor;
        }

        public ControleGrupoExecucao ControleGrupo()
        {
            return controleGrupo;
        }

        public void DefinirControleGrupo(ControleGrupoExecucao valor)
        {
            controleGrupo = valor;
        }

        public ContextoExecucao Contexto()
        {
            return contexto;
        }

        public void DefinirContexto(ContextoExecucao valor)
        {
            contexto = valor;
        }

        /// <summary>
        /// Reads shared static state; ConectarAtendimento refuses to start while it is true, and
        /// FinalizarConexao clears it.
        /// </summary>
        protected virtual bool ConectandoAtendimento()
        {
            return EstadoServico.ConectandoAtendimento;
        }

        /// <summary>
        /// Allows an attempt when none has been recorded, otherwise only once more than
        /// TempoVidaSessaoSegundos (60 s) have passed since the last stamped one. Example: last
        /// attempt at t, a call at t+45 s returns false, one at t+61 s returns true. Times are
        /// compared in UTC, matching how the stamps are written.
        /// </summary>
        protected bool PodeTentarConexao()
        {
            if (!EstadoServico.UltimaTentativaConexao.HasValue)
            {
                return true;
            }
            TimeSpan? decorrido = DateTime.UtcNow - EstadoServico.UltimaTentativaConexao;
            if (!decorrido.HasValue)
            {
                return false;
            }
            return decorrido.Value > TimeSpan.FromSeconds(TempoVidaSessaoSegundos);
        }

        protected virtual bool PossuiFalhaConexao()
        {
            return SituacaoConexao.PossuiFalha();
        }

        /// <summary>
        /// These setters are virtual wrappers over static state, so a subclass can redirect them,
        /// but by default the values are shared by every service instance.
        /// </summary>
        protected virtual void DefinirFalhaConexao(bool falha)
        {
            SituacaoConexao.DefinirFalha(falha);
        }

        protected virtual void DefinirConectandoAtendimento(bool conectando)
        {
            EstadoServico.ConectandoAtendimento = conectando;
        }

        protected virtual void DefinirUltimaTentativaConexao(DateTime? data)
        {
            EstadoServico.UltimaTentativaConexao = data;
        }

        /// <summary>
        /// Refreshes the stored context through the repository; ExecutarConexao passes 1 and
        /// Conectar passes the site's context code. Both callers ignore the returned
        /// GeneralReturns.
        /// </summary>
        protected virtual GeneralReturns AtualizarContexto(int codigo = 0)
        {
            return new RepositorioSessao().AtualizarContexto(Conexao(), codigo, true);
        }

        /// <summary>
        /// Default session with no context code; used for sites that don't require authentication
        /// and by ExecutarConexao.
        /// </summary>
        public virtual SessaoAtendimento ObterSessao()
        {
            return new RepositorioSessao().ObterSessaoPadrao();
        }

        /// <summary>
        /// sessao must not be null. x-chain-id gets a fresh GUID on every call, and x-call-id is
        /// that same GUID, prefixed by the execution group and destination type numbers when a Site
        /// is set. Example: group 2, type 5 and separator S give 2S5S followed by the GUID.
        /// </summary>
        protected WebHeaderCollection MontarCabecalhos(SessaoAtendimento sessao)
        {
            string text = Guid.NewGuid().ToString();
            string text2 = null;
            if (Site != null)
            {
                text2 = (int) Site.Destino().GrupoExecucao() + Textos.SeparadorIdentificadorChamada() + (int) Site.Destino().TipoDestino() + Textos.SeparadorIdentificadorChamada() + text;
            }
            else
            {
                text2 = text;
            }
            WebHeaderCollection cabecalhos = new WebHeaderCollection();
            cabecalhos.Add(HeaderCallId, text2);
            cabecalhos.Add(HeaderChainId, text);
            // Ids still equal to Guid.Empty are left out, so a header is sent only for ids the
            // session actually has.
            if (sessao.Identificacao().UsuarioId() != Guid.Empty)
            {
                cabecalhos.Add(HeaderUserId, sessao.Identificacao().UsuarioId().ToString());
            }
            if (sessao.Identificacao().EmpresaId() != Guid.Empty)
            {
                cabecalhos.Add(HeaderCompanyId, sessao.Identificacao().EmpresaId().ToString());
            }
            if (sessao.Identificacao().SessaoId() != Guid.Empty)
            {
                cabecalhos.Add(HeaderSessionId, sessao.Identificacao().SessaoId().ToString());
            }
            return cabecalhos;
        }

        /// <summary>
        /// GETs the session-data resource and, only on a 200 response, parses it into the session.
        /// A transport failure or any other status returns Falha and leaves the session untouched.
        /// </summary>
        protected EResultadoDadosSessao CarregarDadosSessao(SessaoAtendimento sessao)
        {
            EResultadoDadosSessao eResultadoDadosSessao = EResultadoDadosSessao.Falha;
            Resultado obj = EnviarRequisicao(Enderecos.UrlAtendimento, RequisicaoHttp.EMethod.GET, sessao, Textos.RecursoDadosSessao(), string.Empty, string.Empty, Textos.TipoConteudoDadosSessao());
            if (obj.Sucesso())
            {
                RespostaHttp obj2 = (RespostaHttp)obj.Dados();
                if (obj2.StatusCode() == HttpStatusCode.OK)
                {
                    // Turning detailed logging on here makes later GravarLogs calls also execute
                    // comandoLogDadosSessao.
                    DefinirLogDetalhado(true);
                    eResultadoDadosSessao = ProcessarDadosSessao(obj2.Conteudo(), sessao);
                    // A blocked manager login skips preparing the session-data log command, so
                    // that command keeps whatever it held before.
                    if (eResultadoDadosSessao != EResultadoDadosSessao.LoginBloqueadoUberAdmin)
                    {
                        MontarLogDadosSessao(sessao, obj2);
                    }
                }
            }
            return eResultadoDadosSessao;
        }

        /// <summary>
        /// Reads a flag from the first row of a configuration query. No rows, or text that
        /// bool.TryParse rejects, gives false; for example "True" and "false" parse, "1" does not.
        /// </summary>
        private bool DeveAjustarRecurso()
        {
            ODBCManager oDBCManager = new ODBCManager();
            oDBCManager.CommandModel = Textos.ConsultaIndicadorAjusteRecurso();
            oDBCManager.TableName = Textos.NomeTabelaComando();
            using (DataTable tabela = Conexao().GetDataTable(oDBCManager, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    bool ajustar;
                    if (!bool.TryParse(tabela.Rows[0][Textos.ColunaIndicadorAjusteRecurso()].ToString(), out ajustar))
                    {
                        ajustar = false;
                    }
                    return ajustar;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends one request and wraps the outcome in a Resultado: success means a response arrived
        /// and carries it in Dados, and callers such as CarregarDadosSessao still check its status
        /// code; failure carries the prefixed exception message and is logged.
        /// </summary>
        public virtual Resultado EnviarRequisicao(string url, RequisicaoHttp.EMethod metodo, SessaoAtendimento sessao, string recurso = "", string corpo = "", string parametros = "", string tipoConteudo = "application/xml")
        {
            Resultado hh;
            DateTime inicio = DateTime.Now;
            try
            {
                // The database flag is queried only when the marker is present, because of the
                // short-circuit &&; when it is set, a fixed fragment is removed from the resource.
                if (recurso.Contains(Textos.MarcadorAjusteRecurso()) && DeveAjustarRecurso())
                {
                    recurso = recurso.Replace(Textos.TrechoAjusteRecurso(), string.Empty);
                }
                RequisicaoHttp requisicao = new FabricaRequisicao().Criar(url, recurso, metodo, sessao.Token());
                requisicao.DefinirTipoConteudo(tipoConteudo);
                // The marker is checked on the resource as it stands after that adjustment; it
                // selects an empty Accept, otherwise Accept mirrors the content type.
                if (recurso.Contains(Textos.MarcadorSemAccept()))
                {
                    requisicao.DefinirAccept(string.Empty);
                }
                else
                {
                    requisicao.DefinirAccept(tipoConteudo);
                }
                requisicao.DefinirCorpo(corpo);
                requisicao.DefinirCodificacao(Encoding.UTF8.BodyName);
                requisicao.DefinirUserAgent(Utilitarios.IdentificacaoCliente());
                requisicao.DefinirCliente(Textos.IdentificacaoRequisicao());
                // Each request gets new correlation ids, because MontarCabecalhos creates a fresh
                // GUID per call.
                requisicao.Cabecalhos().Add(this.MontarCabecalhos(sessao));
                RespostaHttp obj = requisicao.Executar(parametros);
                hh = new Resultado(true);
                hh.DefinirDados(obj);
            }
            catch (WebException ex)
            {
                // Only a WebException marks the attendance site as having a communication failure;
                // other exception types leave that flag alone.
                if (Site != null && Site is ConfiguracaoSiteAtendimento)
                {
                    ((ConfiguracaoSiteAtendimento)Site).DefinirFalhaComunicacao(true);
                }
                hh = new Resultado(false, Textos.PrefixoErroRequisicao() + ex.Message);
                // An unknown-error WebException on an API-group site gets code -123; other
                // failures keep the code the Resultado constructor set.
                if (ex.Status == WebExceptionStatus.UnknownError && Site != null && Site.Destino().GrupoExecucao() == ExecutionGroup.API)
                {
                    hh.DefinirCodigo(-123L);
                }
                Contexto().Registrar(hh.Mensagem(), 2L, 0L, SolutionCodes.None);
            }
            catch (Exception ex2)
            {
                hh = new Resultado(false, Textos.PrefixoErroRequisicao() + ex2.Message);
                Contexto().Registrar(hh.Mensagem(), 2L, 0L, SolutionCodes.None);
            }
            // Elapsed time covers the whole attempt, including the flag query and failed calls.
            // Anything over 3 s logs a slow-request warning with the duration appended, e.g. 4.2 s
            // appends 00:00:04.2000000.
            DateTime fim = DateTime.Now;
            if ((fim - inicio).TotalSeconds > 3)
            {
                Contexto().Registrar(Textos.MensagemRequisicaoLenta() + (fim - inicio).ToString(), 1L, 0L, SolutionCodes.None);
            }
            return hh;
        }

        /// <summary>
        /// Parses the body and applies it to the session only when everything succeeds. A manager
        /// session must first have the UberAdmin grant: without it the method returns
        /// LoginBloqueadoUberAdmin before permissions or session data are applied. With it, a
        /// failure while applying permissions turns the result into Falha.
        /// </summary>
        private EResultadoDadosSessao ProcessarDadosSessao(string conteudo, SessaoAtendimento sessao)
        {
            ProcessadorDadosSessao processador = CriarProcessadorDadosSessao();
            bool flag = processador.Carregar(conteudo);
            if (flag && sessao.UsuarioGerente())
            {
                if (!processador.PossuiUberAdmin(conteudo))
                {
                    Contexto()?.Registrar(MensagemLoginGerenteInvalido, 1L, 2L, SolutionCodes.None);
                    return EResultadoDadosSessao.LoginBloqueadoUberAdmin;
                }
                flag = processador.AplicarPermissoes();
            }
            if (flag)
            {
                sessao.AplicarDados(processador);
            }
            if (!flag)
            {
                return EResultadoDadosSessao.Falha;
            }
            return EResultadoDadosSessao.Sucesso;
        }

        /// <summary>
        /// Virtual factory, so a subclass can supply another processor; the default shares this
        /// service's connection and context.
        /// </summary>
        protected virtual ProcessadorDadosSessao CriarProcessadorDadosSessao()
        {
            return new ProcessadorDadosSessao(Conexao(), Contexto());
        }

        /// <summary>
        /// Only builds the command text; GravarLogs executes it. Text fields pass through
        /// LiteralTexto so embedded delimiters are doubled, while ids and numbers are appended as
        /// they are. The chain id is read from the response headers, not from the request.
        /// </summary>
        private void MontarLogDadosSessao(SessaoAtendimento sessao, RespostaHttp resposta)
        {
            comandoLogDadosSessao = Textos.ComandoLogDadosSessao() + DateTimeOffset.Now.ToString(Textos.FormatoDataHoraLog()) + Textos.SeparadorLogDadosSessao() + sessao.Identificacao().CodigoUsuario().ToString() + Textos.SeparadorCampos() + LiteralTexto(sessao.Identificacao().LoginUsuario()) + Textos.SeparadorCampos() + sessao.Identificacao().EmpresaId().ToString() + Textos.SeparadorCampos() + sessao.Identificacao().Expiracao().ToString() + Textos.SeparadorCamposTexto() + LiteralTexto(sessao.Identificacao().Origem()) + Textos.SeparadorCamposIdentificador() + LiteralTexto(resposta.Cabecalhos()[HeaderChainId]) + Textos.FimComandoLog();
        }

        /// <summary>
        /// Doubles every delimiter in the value's text: with delimiter D, aDb becomes aDDb. Null
        /// becomes an empty string, and an empty delimiter returns the text unchanged. It adds no
        /// surrounding delimiters.
        /// </summary>
        private static string LiteralTexto(object valor)
        {
            string texto = valor?.ToString() ?? string.Empty;
            string delimitador = Textos.DelimitadorTexto();
            if (string.IsNullOrEmpty(delimitador))
            {
                return texto;
            }
            return texto.Replace(delimitador, delimitador + delimitador);
        }

        /// <summary>
        /// Records the machine identifier, user name, thread and process ids, session code, token
        /// and the chain id of the headers used for login. The token's text must be a GUID, since
        /// it is passed through the Guid constructor.
        /// </summary>
        protected void MontarLogExecucao(SessaoAtendimento sessao, WebHeaderCollection cabecalhos)
        {
            comandoLogExecucao = Textos.ComandoLogExecucao() + DateTimeOffset.Now.ToString(Textos.FormatoDataHoraLog()) + Textos.SeparadorLogExecucao() + InformacoesAmbiente.Identificador() + Textos.SeparadorCampos() + LiteralTexto(sessao.NomeUsuario()) + Textos.SeparadorCamposTexto() + Thread.CurrentThread.ManagedThreadId + Textos.SeparadorItens() + Process.GetCurrentProcess().Id + Textos.SeparadorCamposNumero() + sessao.Codigo() + Textos.SeparadorCamposIdentificador() + new Guid(sessao.Token().ToString()) + Textos.SeparadorCampos() + cabecalhos.Get(HeaderChainId) + Textos.FimComandoLog();
        }

        /// <summary>
        /// Writes nothing unless debugging is on; then it writes the session-data command only
        /// while detailed logging is active and the execution command in every case. A
        /// DBConcurrencyException propagates as a new DBConcurrencyException; every other failure
        /// is only logged.
        /// </summary>
        protected void GravarLogs()
        {
            try
            {
                if (!DepuracaoAtiva())
                {
                    return;
                }
                if (LogDetalhadoAtivo())
                {
                    ODBCManager oDBCManager = new ODBCManager();
                    oDBCManager.CommandModel = comandoLogDadosSessao.ToString();
                    oDBCManager.TableName = Textos.NomeTabelaComando();
                    ((ConexaoDBODBC)Conexao()).ExecuteCommand(oDBCManager, false);
                }
                ODBCManager oDBCManager2 = new ODBCManager();
                oDBCManager2.CommandModel = comandoLogExecucao.ToString();
                oDBCManager2.TableName = Textos.NomeTabelaComando();
                ((ConexaoDBODBC)Conexao()).ExecuteCommand(oDBCManager2, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                Contexto().Registrar(Textos.PrefixoErroGravacaoLog() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Seconds until the next connection attempt, kept in shared state; AgendarProximaConexao
        /// sets 60 after success and TempoBloqueioSegundos (30) after failure.
        /// </summary>
        protected virtual void DefinirIntervaloProximaConexao(long segundos)
        {
            EstadoServico.IntervaloProximaConexao = segundos;
        }

        /// <summary>
        /// Logs the closing, broadcasts the session-closed notification, then deletes the stored
        /// session; any exception is logged and swallowed, so callers running inside catch blocks
        /// don't get a second exception.
        /// </summary>
        protected void EncerrarSessao(SessaoAtendimento sessao)
        {
            try
            {
                Contexto().Registrar(Textos.MensagemEncerrandoSessao(), 1L, 0L, SolutionCodes.None);
                SituacaoConexao.Notificar(Textos.ChaveSessaoEncerrada());
                this.RemoverSessao(Conexao(), sessao);
            }
            catch (Exception ex)
            {
                Contexto().Registrar(Textos.PrefixoErroEncerrarSessao() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
        }

        protected virtual void RemoverSessao(MultiConexaoSybase conexaoBanco, SessaoAtendimento sessao)
        {
            new RepositorioSessao().RemoverSessao(conexaoBanco, sessao, true);
        }

        /// <summary>
        /// Service code under which FinalizarConexao records the connection status; subclasses can
        /// override it.
        /// </summary>
        protected virtual int CodigoServico()
        {
            return 4;
        }

        /// <summary>
        /// Result codes: 1 with the session in Dados on success; -2 when an on-demand login for the
        /// site's context failed; -1 otherwise, including a site that requires authentication but
        /// has no context code, or a session that still has no token. A null site, or one that
        /// doesn't require authentication, uses the default session with no login attempt.
        /// </summary>
        public Resultado ObterSessaoValida(ConfiguracaoSiteAtendimento site)
        {
            Resultado resultado = new Resultado();
            resultado.DefinirCodigo(-1L);
            SessaoAtendimento sessao = null;
            if (site != null && site.Destino().RequerAutenticacao())
            {
                if (site.CodigoContexto() != 0)
                {
                    sessao = this.ObterSessao(site.CodigoContexto());
                    if (sessao == null || sessao.Token() == null)
                    {
                        if (this.Conectar(site.CodigoContexto()))
                        {
                            sessao = this.ObterSessao(site.CodigoContexto());
                        }
                        else
                        {
                            resultado.DefinirCodigo(-2L);
                            site.DefinirMensagem(Textos.MensagemFalhaConexaoContexto());
                        }
                    }
                }
                else
                {
                    site.DefinirMensagem(Textos.MensagemContextoNaoInformado());
                    resultado.DefinirCodigo(-1L);
                }
            }
            else
            {
                sessao = this.ObterSessao();
            }
            if (sessao != null && sessao.Token() != null)
            {
                resultado.DefinirSucesso(true);
                resultado.DefinirCodigo(1L);
                resultado.DefinirDados(sessao);
            }
            return resultado;
        }

        /// <summary>
        /// Session stored for one context code; may be null, which both ObterSessaoValida and
        /// Conectar check.
        /// </summary>
        protected virtual SessaoAtendimento ObterSessao(int codigo)
        {
            return new RepositorioSessao().ObterSessao(codigo);
        }

        /// <summary>
        /// Logs in for one context code and returns whether authentication succeeded; the
        /// session-data result is ignored. A manager session goes through IniciarConexao, so it
        /// obeys the in-progress flag and retry window and connects with the default session rather
        /// than the one for codigo. Other sessions log in directly with their stored credentials,
        /// and a session with neither returns false.
        /// </summary>
        protected bool Conectar(int codigo)
        {
            bool flag = false;
            SessaoAtendimento sessao = null;
            try
            {
                this.AtualizarContexto(codigo);
                sessao = this.ObterSessao(codigo);
                if (sessao != null)
                {
                    if (sessao.UsuarioGerente())
                    {
                        flag = this.IniciarConexao(DestinationType.AtendimentoOnvio, false);
                    }
                    else if (sessao.PossuiCredenciais())
                    {
                        flag = sessao.Autenticar(this.MontarCabecalhos(sessao), Textos.RecursoLogin());
                        if (flag)
                        {
                            this.CarregarDadosSessao(sessao);
                        }
                    }
                }
            }
            catch (ExcecaoHttp ex)
            {
                Contexto().Registrar(Textos.PrefixoErroLogin() + ex.Message, 1L, 0L, SolutionCodes.None);
                // A 401 deletes the stored session; sessao is still null here when the failure
                // came before it was read.
                if (ex.StatusCode() == HttpStatusCode.Unauthorized)
                {
                    this.EncerrarSessao(sessao);
                }
            }
            catch (Exception ex2)
            {
                Contexto().Registrar(Textos.PrefixoErroLogin() + ex2.Message, 1L, 0L, SolutionCodes.None);
            }
            return flag;
        }

        /// <summary>
        /// Delete actions use the site's own delete resource. Otherwise the destination URL is used
        /// with its identifier marker replaced by the destination id: with marker M, items/M and id
        /// 42 give items/42. The API URL is used only when the global flag is on, the site is in
        /// the API group and an API URL is set. A null site gives an empty string.
        /// </summary>
        public virtual string ObterRecurso(ConfiguracaoSiteAtendimento site)
        {
            string text = string.Empty;
            if (site != null)
            {
                if (ConfiguracaoGeral.UsarUrlApi && site.Destino().GrupoExecucao() == ExecutionGroup.API && !string.IsNullOrEmpty(site.Destino().UrlApi()))
                {
                    text = ((site.TipoAcao() == ActionType.Delete) ? site.RecursoExclusao() : site.Destino().UrlApi().Replace(Textos.MarcadorIdentificador(), site.Destino().Identificador().ToString()));
                }
                else
                {
                    text = ((site.TipoAcao() == ActionType.Delete) ? site.RecursoExclusao() : site.Destino().Url().Replace(Textos.MarcadorIdentificador(), site.Destino().Identificador().ToString()));
                }
            }
            return text;
        }

        /// <summary>
        /// Destination complement, or an empty string for a null site.
        /// </summary>
        public virtual string ObterComplemento(ConfiguracaoSiteAtendimento site)
        {
            string empty = string.Empty;
            if (site != null)
            {
                empty = site.Destino().Complemento();
            }
            return empty;
        }

        /// <summary>
        /// Only the ten listed destinations start an attempt, and they all share the same
        /// attendance login and the same process-wide state; any other destination returns false
        /// without touching that state.
        /// </summary>
        public virtual bool IniciarConexao(DestinationType destino, bool limparSessao = false)
        {
            List<DestinationType> list = new List<DestinationType>
            {
                DestinationType.AtendimentoOnvio,
                DestinationType.OnvioViaOperations,
                DestinationType.ContaAzul,
                DestinationType.OnvioWebSocket,
                DestinationType.IcebergWebSocket,
                DestinationType.BankingPayroll,
                DestinationType.BankingAccountsPayable,
                DestinationType.Folha,
                DestinationType.ReceitaIntegra,
                DestinationType.DeRE
            };
            if (list.Contains(destino))
            {
                return this.ConectarAtendimento(limparSessao);
            }
            return false;
        }

        /// <summary>
        /// Refuses while another attempt is in progress or within 60 s of the last stamped one.
        /// Only the very first attempt is stamped here; later stamps come from ExecutarConexao or
        /// Autenticar, and a reused token stamps nothing. Exceptions only set the failure flag and
        /// are logged. The finally block always runs FinalizarConexao, which can still turn the
        /// result into not connected.
        /// </summary>
        private bool ConectarAtendimento(bool limparSessao = false)
        {
            if (this.ConectandoAtendimento() || !PodeTentarConexao())
            {
                return false;
            }
            if (!EstadoServico.UltimaTentativaConexao.HasValue)
            {
                this.DefinirUltimaTentativaConexao(new DateTime?(DateTime.UtcNow));
            }
            this.DefinirFalhaConexao(false);
            this.DefinirConectandoAtendimento(true);
            EstadoConexao estado = new EstadoConexao();
            try
            {
                this.ExecutarConexao(estado, limparSessao);
            }
            catch (ExcecaoHttp ex)
            {
                this.DefinirFalhaConexao(true);
                Contexto().Registrar(Textos.PrefixoErroConexao() + ex.Message, 1L, 0L, SolutionCodes.None);
                // Code -1 is recorded by FinalizarConexao; a 401 also deletes the session that was
                // loaded.
                estado.DefinirCodigo((-1L).ToString());
                if (ex.StatusCode() == HttpStatusCode.Unauthorized)
                {
                    this.EncerrarSessao(estado.Sessao());
                }
            }
            catch (ExcecaoConexao ex2)
            {
                this.DefinirFalhaConexao(true);
                // Logged with one fragment of the message substituted; this branch sets no status
                // code itself.
                Contexto().Registrar(ex2.Message.Replace(Textos.TrechoMensagemOriginal(), Textos.TrechoMensagemSubstituta()), 1L, 0L, SolutionCodes.None);
            }
            catch (Exception ex3)
            {
                this.DefinirFalhaConexao(true);
                Contexto().Registrar(Textos.PrefixoErroConexao() + ex3.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                this.FinalizarConexao(estado);
            }
            return estado.Conectado();
        }

        /// <summary>
        /// Refreshes context 1 and marks the group as connecting, then takes the default session. A
        /// stored token counts as connected with no new login, a session without a token goes to
        /// Autenticar, and a missing session only stamps the attempt time. With limparSessao, the
        /// session's Limpar runs before the token check.
        /// </summary>
        private void ExecutarConexao(EstadoConexao estado, bool limparSessao)
        {
            this.AtualizarContexto(1);
            ControleGrupo().DefinirStatus(ExecutionGroupStatus.ConnectingDorleVex);
            estado.DefinirSessao(this.ObterSessao());
            if (limparSessao)
            {
                estado.Sessao().Limpar();
            }
            if (estado.Sessao() == null)
            {
                this.DefinirUltimaTentativaConexao(new DateTime?(DateTime.UtcNow));
            }
            else if (estado.Sessao().Token() != null)
            {
                estado.DefinirConectado(true);
            }
            else
            {
                this.Autenticar(estado);
            }
            // Runs after every outcome that didn't throw; an exception skips it and leaves the
            // previous interval in place.
            this.AgendarProximaConexao(estado);
        }

        /// <summary>
        /// Stamps the attempt time first, so a failed login also starts the 60 s wait. Missing
        /// credentials or a rejected login set the failure flag and code -1. The company id is
        /// filled from the database before the headers are built, because MontarCabecalhos sends
        /// x-company-id only when it is set. Code 1 and log writing need session data to load with
        /// Sucesso.
        /// </summary>
        private void Autenticar(EstadoConexao estado)
        {
            SessaoAtendimento sessao = estado.Sessao();
            this.DefinirUltimaTentativaConexao(new DateTime?(DateTime.UtcNow));
            if (!sessao.PossuiCredenciais())
            {
                this.DefinirFalhaConexao(true);
                estado.DefinirCodigo((-1L).ToString());
                return;
            }
            if (sessao.Identificacao().EmpresaId().Equals(Guid.Empty))
            {
                sessao.Identificacao().DefinirEmpresaId(this.ObterEmpresaId());
            }
            WebHeaderCollection cabecalhos = this.MontarCabecalhos(sessao);
            estado.DefinirConectado(sessao.Autenticar(cabecalhos, Textos.RecursoLogin()));
            if (!estado.Conectado())
            {
                this.DefinirFalhaConexao(true);
                estado.DefinirCodigo((-1L).ToString());
                return;
            }
            estado.DefinirResultadoDadosSessao(this.CarregarDadosSessao(sessao));
            if (estado.ResultadoDadosSessao() == EResultadoDadosSessao.Sucesso)
            {
                Contexto()?.Registrar(Textos.MensagemConectado(), 1L, 0L, SolutionCodes.None);
                estado.DefinirCodigo(1L.ToString());
                this.MontarLogExecucao(sessao, cabecalhos);
                this.GravarLogs();
            }
            else
            {
                this.TratarFalhaDadosSessao(estado);
            }
        }

        /// <summary>
        /// Only a blocked manager login clears and deletes the session and marks the attempt
        /// disconnected. A plain data-load failure keeps the login counted as connected, yet still
        /// records code -1 and sets the failure flag.
        /// </summary>
        private void TratarFalhaDadosSessao(EstadoConexao estado)
        {
            Contexto()?.Registrar(Textos.MensagemFalhaDadosSessao(), 1L, 0L, SolutionCodes.None);
            if (estado.ResultadoDadosSessao() == EResultadoDadosSessao.LoginBloqueadoUberAdmin)
            {
                estado.Sessao().Limpar();
                this.EncerrarSessao(estado.Sessao());
                estado.DefinirConectado(false);
            }
            this.DefinirFalhaConexao(true);
            estado.DefinirCodigo((-1L).ToString());
        }

        /// <summary>
        /// Connected: next attempt in 60 s. Not connected: failure flag on, an optional warning,
        /// and TempoBloqueioSegundos (30 s). PodeTentarConexao still applies its own 60 s window
        /// from the last stamped attempt.
        /// </summary>
        private void AgendarProximaConexao(EstadoConexao estado)
        {
            if (estado.Conectado())
            {
                this.DefinirIntervaloProximaConexao(60L);
                return;
            }
            this.DefinirFalhaConexao(true);
            if (DeveNotificarFalha(estado))
            {
                Contexto().Registrar(Textos.MensagemFalhaConexao(), 1L, 2L, SolutionCodes.None);
            }
            this.DefinirIntervaloProximaConexao(TempoBloqueioSegundos);
        }

        /// <summary>
        /// Silent for a blocked manager login, which ProcessarDadosSessao already logged, and for a
        /// session that has a token but no credentials. It warns when there is no session, no
        /// token, or a token with credentials.
        /// </summary>
        private static bool DeveNotificarFalha(EstadoConexao estado)
        {
            if (estado.ResultadoDadosSessao() == EResultadoDadosSessao.LoginBloqueadoUberAdmin)
            {
                return false;
            }
            SessaoAtendimento obj = estado.Sessao();
            if (obj != null && obj.Token() != null)
            {
                return obj.PossuiCredenciais();
            }
            return true;
        }

        /// <summary>
        /// Runs in finally after every attempt. It sets the group status back to Started and
        /// records estado's code under CodigoServico when one was set ("1" or "-1"). It then clears
        /// the in-progress flag, and if recording the status fails, the attempt reports not
        /// connected.
        /// </summary>
        private void FinalizarConexao(EstadoConexao estado)
        {
            ControleGrupo().DefinirStatus(ExecutionGroupStatus.Started);
            try
            {
                if (!string.IsNullOrEmpty(estado.Codigo()))
                {
                    RegistroStatusServico obj = new RegistroStatusServico(Conexao());
                    obj.Gravar(this.CodigoServico(), estado.Codigo(), string.Empty);
                }
            }
            catch (Exception ex)
            {
                Contexto().Registrar(Textos.PrefixoErroFinalizacao() + ex.Message, 1L, 0L, SolutionCodes.None);
                estado.DefinirConectado(false);
            }
            this.DefinirConectandoAtendimento(false);
        }

        /// <summary>
        /// Searches the response headers for x-chain-id, ignoring case. The first match must parse
        /// as a GUID or the Guid constructor throws; with no match the method returns Guid.Empty.
        /// </summary>
        protected Guid ObterChainId(RespostaHttp resposta)
        {
            Guid guid = Guid.Empty;
            foreach (KeyValuePair<string, object> item in resposta.Cabecalhos())
            {
                if (item.Key.Equals(HeaderChainId, StringComparison.InvariantCultureIgnoreCase))
                {
                    guid = new Guid(item.Value.ToString());
                    break;
                }
            }
            return guid;
        }

        /// <summary>
        /// Parses the first column of the first row as a GUID, or returns Guid.Empty when there are
        /// no rows. A non-GUID value makes Guid.Parse throw FormatException, which leaves
        /// Autenticar and reaches ConectarAtendimento's handlers.
        /// </summary>
        private Guid ObterEmpresaId()
        {
            ODBCManager oDBCManager = new ODBCManager();
            oDBCManager.CommandModel = Textos.ConsultaEmpresaId();
            oDBCManager.TableName = Textos.NomeTabelaEmpresa();
            using (DataTable tabela = Conexao().GetDataTable(oDBCManager, false))
            {
                foreach (DataRow row in tabela.Rows)
                {
                    return Guid.Parse(row[0].ToString());
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// State of a single attempt, passed through ExecutarConexao, Autenticar and
        /// FinalizarConexao: the session used, whether it ended connected, the session-data outcome
        /// and the status code text to record.
        /// </summary>
        private sealed class EstadoConexao
        {
            private bool conectado;

            private EResultadoDadosSessao resultadoDadosSessao;

            private SessaoAtendimento sessao;

            /// <summary>
            /// Empty by default, so FinalizarConexao records nothing unless a branch sets "1" or
            /// "-1".
            /// </summary>
            private string codigo = string.Empty;

            public bool Conectado()
            {
                return conectado;
            }

            public void DefinirConectado(bool valor)
            {
                conectado = valor;
            }

            public string Codigo()
            {
                return codigo;
            }

            public void DefinirCodigo(string valor)
            {
                codigo = valor;
            }

            public EResultadoDadosSessao ResultadoDadosSessao()
            {
                return resultadoDadosSessao;
            }

            public void DefinirResultadoDadosSessao(EResultadoDadosSessao valor)
            {
                resultadoDadosSessao = valor;
            }

            public SessaoAtendimento Sessao()
            {
                return sessao;
            }

            public void DefinirSessao(SessaoAtendimento valor)
            {
                sessao = valor;
            }
        }

        /// <summary>
        /// LoginBloqueadoUberAdmin is kept apart from Falha because it also discards the session,
        /// skips the session-data log and suppresses the generic failure warning.
        /// </summary>
        protected enum EResultadoDadosSessao
        {
            Falha = 0,
            Sucesso = 1,
            LoginBloqueadoUberAdmin = 2
        }
    }
}
