/*
 * Builds Entities.TAP_ConfiguracaoDigitalBanking with the same steps as the TAP_Configuracao
 * connection, plus a user session check and a user validation step. GetObjectFromConnection fills
 * the entity and then calls ValidarSessao, which either returns true or throws
 * ValidacaoSessaoException; only after that does ConsultarServidor fetch the configuration. Inside
 * ConsultarServidor, ValidarUsuario calls the validation endpoint, records the result through
 * GravarValidacao and may mark the entity for redirection. ValidacaoObrigatoria then decides
 * whether a failed validation aborts the attempt or falls back to the server address from the
 * configuration response. The tentidade field and the attempt counter are shared by these methods
 * across calls on one instance.
 */
using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.ConexoesDBBase;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Security;
using System.Net;
using Newtonsoft.Json;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.Connections
{
    public class TAP_ConfiguracaoDigitalBanking : IConnections
    {
        private const string URL_ONVIO = "https://plataforma.example";
        private const string STR_DISABLE_SOCKET_ENDING = "BR_DisableWebSocketEnding_";
        private const string STR_DISABLE_SOCKET = "BR_DisableWebSocket";
        private const string STR_DIGITAL_BANKING = "Digital Banking";

        /// <summary>
        /// Entity under construction. ValidacaoObrigatoria and GravarValidacao read its ClientId,
        /// so it must be assigned before they run.
        /// </summary>
        Entities.TAP_ConfiguracaoDigitalBanking tentidade;
        /// <summary>
        /// Counts failed ConsultarServidor attempts across calls on this instance; nothing in this
        /// class resets it.
        /// </summary>
        public int itentativas = 0;
        public int iMaxTentativas = 5;

        public IEntities GetObjectFromConnection(MultiConexaoSybase conexao)
        {
            Security.PasswordGenerator oPasswordGenerator = new Security.PasswordGenerator(conexao);
            bool bEscolhaAletoria = oPasswordGenerator.escolhaAleatoria();
            SecurityValidators oSecurity = new SecurityValidators();
            SecureString sPwdStreaming = oSecurity.ChoosePWD(bEscolhaAletoria);
            string sClientId;
            string sTokenApp;
            // The client id and app token come from the same configuration queries as in the other
            // connection.
            GetTipoConfiguracaoSistema(out sClientId, out sTokenApp, conexao);
            tentidade = new Entities.TAP_ConfiguracaoDigitalBanking();
            tentidade.UserPassword(sPwdStreaming);
            tentidade.ExibirTelaLogin(WebClientSegurancaSettings.WebClientSegurancaExibirTelaLogin);
            tentidade.AppName(WebClientSegurancaSettings.WebClientSegurancaAppName);
            tentidade.TempoSessaoMinutos(WebClientSegurancaSettings.WebClientSegurancaTempoSessaoMinutos);
            tentidade.UrlAppStreaming(WebClientSegurancaSettings.WebClientSegurancaUrlAppStreaming);
            tentidade.TokenKeyApp(this.GetTokenKeyApp());
            tentidade.LogSendoArquivo(global::꽀.EventLogServico.DataCenter);
            tentidade.SistemaOrigem(WebClientSegurancaTextos.SistemaOrigem());
            tentidade.ClientId(sClientId);
            tentidade.TokenApp(sTokenApp);
            // ValidarSessao runs outside any try. A missing, unauthenticated or tokenless session
            // therefore sends ValidacaoSessaoException out of this method and does not touch the
            // attempt counter.
            if (this.ValidarSessao())
            {
                string sSenha = ConexoesDBODBC.Util.StringUtil.SecureStringToString(sPwdStreaming);
                ConsultarServidor(conexao, sSenha);
            }
            else
            {
                // Sets the same disabled state that ConsultarServidor sets once the attempt limit
                // is passed.
                tentidade.WebSocketHabilitado(false);
                tentidade.IPServidorAPI(WebClientSegurancaTextos.Vazio());
            }
            return tentidade;
        }


        //
        // Método:
        // Retorna a chave do token do app configurada

        private SecureString GetTokenKeyApp()
        {
            // Returns an empty SecureString when the token setting is null or empty.
            SecureString decafe = new SecureString();
            if (!string.IsNullOrEmpty(WebClientSegurancaSettings.WebClientSegurancaTokenDTWeb))
            {
                foreach (char c in WebClientSegurancaSettings.WebClientSegurancaTokenDTWeb.ToCharArray())
                {
                    decafe.AppendChar(c);
                }
            }
            return decafe;
        }
        //
        // Método
        // Consulta o id do cliente e o token do app na configuração do sistema

        private void GetTipoConfiguracaoSistema(out string clientId, out string tokenApp, MultiConexaoSybase conexaoSybase)
        {
            // The outputs stay null when the queries return no rows. With several rows, the last
            // row wins.
            clientId = null;
            tokenApp = null;
            string SQL = WebClientSegurancaToolsQueries.SELECT_TIPOCONFIG_CLIENTID();
            ODBCManager Cmd = new ODBCManager();
            Cmd.CommandModel = SQL;
            Cmd.TableName = WebClientSegurancaToolsQueries.TABLE_TIPOCONFIG_CLIENTID();
            using (DataTable Dta = conexaoSybase.GetDataTable(Cmd, false))
            {
                foreach (DataRow Dr in Dta.Rows)
                {
                    clientId = Dr[0].ToString();
                }
            }
            SQL = WebClientSegurancaToolsQueries.SELECT_TIPOCONFIG_TOKENAPP();
            Cmd = new ODBCManager();
            Cmd.CommandModel = SQL;
            Cmd.TableName = WebClientSegurancaToolsQueries.TABLE_TIPOCONFIG_TOKEN();
            using (DataTable Dtb = conexaoSybase.GetDataTable(Cmd, false))
            {
                foreach (DataRow Dr in Dtb.Rows)
                {
                    tokenApp = Dr[0].ToString();
                }
            }
        }

        //
        // Método:
        // Verifica se há uma sessão de usuário autenticada

        private bool ValidarSessao()
        {
            // The checks run in order, so the first condition that fails decides which message the
            // exception carries. The method never returns false.
            SessaoUsuario oSessao = new SessaoUsuarioProvider().ObterSessao();
            if (oSessao == null)
            {
                throw new ValidacaoSessaoException(WebClientSegurancaTextos.SessaoNaoEncontrada());
            }
            if (!oSessao.Autenticada())
            {
                throw new ValidacaoSessaoException(WebClientSegurancaTextos.SessaoNaoAutenticada());
            }
            if (oSessao.Token() == null)
            {
                throw new ValidacaoSessaoException(WebClientSegurancaTextos.SessaoSemToken());
            }
            return true;
        }

        //
        // Método:
        // Verifica se a validação do usuário é obrigatória para o cliente

        private bool ValidacaoObrigatoria(MultiConexaoSybase conexao)
        {
            string SQL = WebClientSegurancaToolsQueries.SELECT_VALIDACAO_DIGITALBANKING();
            ODBCManager Cmd = new ODBCManager();
            Cmd.CommandModel = SQL;
            Cmd.TableName = WebClientSegurancaToolsQueries.TABLE_DIGITALBANKING();
            // Calling ToString on the client id throws NullReferenceException if the id was never
            // set, for example when the configuration query returned no rows.
            Cmd.AddArgumentsValue(WebClientSegurancaToolsQueries.PARAM_CLIENTID(), tentidade.ClientId().ToString());
            using (DataTable Dta = conexao.GetDataTable(Cmd, false))
            {
                // No row means validation is not mandatory.
                if (Dta.Rows.Count == 0)
                {
                    return false;
                }
                object oValor = Dta.Rows[0][WebClientSegurancaToolsQueries.COLUMN_VALIDADO()];
                // Only a non-NULL value that converts to 1 counts as mandatory. 0, NULL or any
                // other number gives false, and a non-numeric value makes Convert.ToInt32 throw.
                return oValor != DBNull.Value && Convert.ToInt32(oValor) == 1;
            }
        }

        //
        // Método:
        // Grava se o usuário foi validado

        private void GravarValidacao(MultiConexaoSybase conexao, bool bValidado)
        {
            try
            {
                string SQL = WebClientSegurancaToolsQueries.UPDATE_VALIDACAO_DIGITALBANKING();
                ODBCManager Cmd = new ODBCManager();
                Cmd.CommandModel = SQL;
                Cmd.TableName = WebClientSegurancaToolsQueries.TABLE_DIGITALBANKING();
                // The validated flag is written as 1 or 0 for the entity's client id.
                Cmd.AddArgumentsValue(WebClientSegurancaToolsQueries.COLUMN_VALIDADO(), bValidado ? 1 : 0);
                Cmd.AddArgumentsValue(WebClientSegurancaToolsQueries.PARAM_CLIENTID(), tentidade.ClientId());
                ((ConexaoDBODBC)conexao).ExecuteCommand(Cmd, false);
            }
            catch (DBConcurrencyException)
            {
                // A concurrency conflict is raised again as a new DBConcurrencyException. Any
                // other failure is ignored, so a failed write does not stop the validation flow.
                throw new DBConcurrencyException();
            }
            catch (Exception)
            {
            }
        }

        //
        // Método:
        // Valida o usuário na API e obtém a URL de redirecionamento

        private bool ValidarUsuario(MultiConexaoSybase conexao, string sSenha, ref string sUrl)
        {
            try
            {
                WebRequisicaoFactory oFactory = new WebRequisicaoFactory();
                CredencialSenha oCredencial = new CredencialSenha(sSenha);
                // GET on the validation route using the password passed in by ConsultarServidor.
                // Any exception ends in a false result, including a FormatException from
                // Convert.ToBoolean on an unparsable value.
                WebRequisicao oRequisicao = oFactory.Criar(EnderecosApi.Validacao, WebClientSegurancaTextos.RotaValidacao(), WebRequisicao.EMethod.GET, oCredencial);
                oRequisicao.DefinirContentType(WebClientSegurancaTextos.ContentType());
                oRequisicao.DefinirUserAgent(global::꽫.꽫꽈.꽀());
                WebResposta oResposta = oRequisicao.Executar(WebClientSegurancaTextos.Vazio());
                if (oResposta.StatusCode() == HttpStatusCode.OK)
                {
                    string sUrlValidada = WebRequisicao.ObterValor(oResposta.Conteudo(), WebClientSegurancaTextos.CampoUrl());
                    bool bValidado = Convert.ToBoolean(WebRequisicao.ObterValor(oResposta.Conteudo(), WebClientSegurancaTextos.CampoValidado()));
                    // The result is saved whether or not the user was validated, and before the
                    // redirection decision.
                    GravarValidacao(conexao, bValidado);
                    // Redirection needs both a true flag and a non-empty URL. A validated user
                    // with no URL still gets false, and sUrl is left unchanged.
                    if (bValidado && !string.IsNullOrEmpty(sUrlValidada))
                    {
                        sUrl = sUrlValidada;
                        tentidade.Redirecionar(true);
                        tentidade.UrlRedirecionamento(sUrlValidada);
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception)
            {
            }
            // Also reached when the response is not 200 OK.
            return false;
        }

        //
        // Método:
        // Consulta o servidor da API e os recursos desabilitados

        private void ConsultarServidor(MultiConexaoSybase conexao, string sSenha)
        {
            try
            {
                WebRequisicaoFactory oFactory = new WebRequisicaoFactory();
                CredencialSenha oCredencial = new CredencialSenha(sSenha);
                WebRequisicao oRequisicao = oFactory.Criar(EnderecosApi.Configuracao, WebClientSegurancaTextos.RotaConfiguracao(), WebRequisicao.EMethod.GET, oCredencial);
                oRequisicao.DefinirContentType(WebClientSegurancaTextos.ContentType());
                oRequisicao.DefinirUserAgent(global::꽫.꽫꽈.꽀());
                WebResposta oResposta = oRequisicao.Executar(WebClientSegurancaTextos.Vazio());
                if (oResposta.StatusCode() == HttpStatusCode.OK)
                {
                    // Starts empty and is filled by ValidarUsuario only when validation succeeds
                    // with a URL.
                    string sServidor = string.Empty;
                    Security.PasswordGenerator oPasswordGenerator = new Security.PasswordGenerator(conexao);
                    bool bEscolhaAletoria = oPasswordGenerator.escolhaAleatoria();
                    SecurityValidators oSecurity = new SecurityValidators();
                    // The sSenha argument is replaced by a newly chosen password before the
                    // validation call.
                    sSenha = ConexoesDBODBC.Util.StringUtil.SecureStringToString(oSecurity.ChoosePWD(bEscolhaAletoria));
                    bool bValidado = ValidarUsuario(conexao, sSenha, ref sServidor);
                    // ValidacaoObrigatoria queries the database each time it is called, so these
                    // two checks run the query twice. When validation is optional and has failed,
                    // the server falls back to the Digital Banking server field of the
                    // configuration response.
                    if (!ValidacaoObrigatoria(conexao))
                    {
                        if (string.IsNullOrEmpty(sServidor) || !bValidado)
                        {
                            sServidor = WebRequisicao.ObterValor(oResposta.Conteudo(), WebClientSegurancaTextos.CampoServidorDigitalBanking());
                        }
                    }
                    // When validation is mandatory and has failed, the throw is caught below and
                    // counts as a failed attempt.
                    if (ValidacaoObrigatoria(conexao))
                    {
                        if (string.IsNullOrEmpty(sServidor) || !bValidado)
                        {
                            throw new ComunicacaoParceiroException(WebClientSegurancaTextos.UsuarioNaoValidado());
                        }
                    }
                    // Protocol prefixes are stripped only from the fallback address; a validated
                    // redirect URL is kept whole. Replace removes every occurrence of the prefix.
                    if (!string.IsNullOrEmpty(sServidor) && !bValidado)
                    {
                        if (sServidor.StartsWith(WebClientSegurancaTextos.ProtocoloAlternativo()))
                            sServidor = sServidor.Replace(WebClientSegurancaTextos.ProtocoloAlternativo(), WebClientSegurancaTextos.Vazio());
                        if (sServidor.StartsWith(WebClientSegurancaTextos.ProtocoloServidor()))
                            sServidor = sServidor.Replace(WebClientSegurancaTextos.ProtocoloServidor(), WebClientSegurancaTextos.Vazio());
                    }
                    // Only the general disable entry is checked here; unlike the other connection,
                    // there is no entry per version ending.
                    bool bWebSocketHabilitado = !JsonConvert.DeserializeObject<List<string>>(WebRequisicao.ObterJson(oResposta.Conteudo(), WebClientSegurancaTextos.CampoRecursos())).Exists(r => r.Equals(WebClientSegurancaTextos.DesabilitaWebSocket()));
                    this.tentidade.WebSocketHabilitado(bWebSocketHabilitado);
                    // On the validated path, this stores the redirect URL as the server address.
                    this.tentidade.IPServidorAPI(sServidor);
                }
            }
            catch(Exception Erro)
            {
                // Example: failures 1 to 5 throw with their attempt number. From the sixth on, the
                // error is logged and the entity gets WebSocket off and an empty address.
                itentativas++;
                if (itentativas <= iMaxTentativas)
                {
                    throw new ComunicacaoParceiroException("Erro ao realizar tentativa número: " + itentativas.ToString() + "Erro:  " + Erro.Message);
                }
                else
                {
                    global::꽀.EventLogServico.IncluirLog(WebClientSegurancaTextos.MsgErroTentativasDigitalBanking() + Erro.Message, Thread.CurrentThread.Name, WebClientSegurancaTextos.OrigemLogDigitalBanking(), WebClientSegurancaTextos.NivelLog(), conexao);

                    tentidade.WebSocketHabilitado(false);
                    tentidade.IPServidorAPI(WebClientSegurancaTextos.Vazio());
                }
            }
        }

        public string MsgErro()
        {
            // Returns a fixed code instead of a text from the shared texts class.
            return "002";
        }
    }
}
