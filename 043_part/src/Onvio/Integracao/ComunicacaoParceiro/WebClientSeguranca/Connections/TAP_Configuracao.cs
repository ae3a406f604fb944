/*
 * Builds the Entities.TAP_Configuracao object used by the security web client.
 * GetObjectFromConnection chooses a password, reads the client id and app token from the Sybase
 * configuration, copies the settings into a new entity kept in the tentidade field, and last calls
 * ConsultarServidor to fill in the API server address and the WebSocket flag. ConsultarServidor
 * writes into tentidade, so it must run after the entity is created. Failed server queries are
 * counted in itentativas, a field that persists across calls on the same instance. The first
 * iMaxTentativas failures throw; later ones are logged and leave the entity with WebSocket off and
 * an empty server address.
 */
using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Security;
using System.Net;
using Newtonsoft.Json;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.Connections
{
    public class TAP_Configuracao : IConnections
    {
        private const string URL_ONVIO = "https://plataforma.example";
        private const string STR_DISABLE_SOCKET_ENDING = "BR_DisableWebSocketEnding_";
        private const string STR_DISABLE_SOCKET = "BR_DisableWebSocket";
        private const string STR_ONVIO = "Onvio";

        /// <summary>
        /// Entity under construction. GetObjectFromConnection assigns it and ConsultarServidor then
        /// completes it, reading it without a null check.
        /// </summary>
        Entities.TAP_Configuracao tentidade;
        /// <summary>
        /// Failure count for ConsultarServidor. It only grows and nothing in this class resets it,
        /// so it spans every GetObjectFromConnection call made on this instance.
        /// </summary>
        public int itentativas = 0;
        /// <summary>
        /// Failures up to and including this count are thrown. With the default of 5, the sixth
        /// failure is the first one that switches to logging.
        /// </summary>
        public int iMaxTentativas = 5;

        public IEntities GetObjectFromConnection(MultiConexaoSybase conexao)
        {
            Security.PasswordGenerator oPasswordGenerator = new Security.PasswordGenerator(conexao);
            bool bEscolhaAletoria = oPasswordGenerator.escolhaAleatoria();
            SecurityValidators oSecurity = new SecurityValidators();
            // The chosen password goes into the entity as a SecureString and is later turned into
            // plain text for the API credential.
            SecureString sPwdStreaming = oSecurity.ChoosePWD(bEscolhaAletoria);
            string sClientId;
            string sTokenApp;
            // Runs both configuration queries before the entity exists. The values stay null if
            // the tables return no rows.
            GetTipoConfiguracaoSistema(out sClientId, out sTokenApp, conexao);
            tentidade = new Entities.TAP_Configuracao();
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
            // Plain-text copy of the same password stored in UserPassword, used as the credential
            // for the configuration request.
            string sSenha = ConexoesDBODBC.Util.StringUtil.SecureStringToString(sPwdStreaming);
            // Must come after every setter above, because it writes WebSocketHabilitado and
            // IPServidorAPI into tentidade. If the response is not 200 OK, neither is set and both
            // keep their defaults (false and null).
            ConsultarServidor(conexao, sSenha);
            return tentidade;
        }

        //
        // Método:
        // Retorna a chave do token do app configurada

        private SecureString GetTokenKeyApp()
        {
            SecureString decafe = new SecureString();
            // A null or empty setting gives an empty SecureString, not null.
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
            // Both outputs start as null so that they stay null when a query returns no rows.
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
                    // With several rows the loop keeps overwriting, so the first column of the
                    // last row wins.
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
        // Consulta o servidor da API e os recursos desabilitados

        private void ConsultarServidor(MultiConexaoSybase conexao, string sSenha)
        {
            try
            {
                WebRequisicaoFactory oFactory = new WebRequisicaoFactory();
                CredencialSenha oCredencial = new CredencialSenha(sSenha);
                // GET on the configuration route, authenticated with the password chosen in
                // GetObjectFromConnection. Any exception from here to the end of the try counts as
                // one failed attempt.
                WebRequisicao oRequisicao = oFactory.Criar(EnderecosApi.Configuracao, WebClientSegurancaTextos.RotaConfiguracao(), WebRequisicao.EMethod.GET, oCredencial);
                oRequisicao.DefinirContentType(WebClientSegurancaTextos.ContentType());
                oRequisicao.DefinirUserAgent(global::꽫.꽫꽈.꽀());
                WebResposta oResposta = oRequisicao.Executar(WebClientSegurancaTextos.Vazio());
                if (oResposta.StatusCode() == HttpStatusCode.OK)
                {
                    // The server field is read from the response body, and the two checks below
                    // strip a leading protocol prefix. Replace removes every occurrence of the
                    // prefix, not only the leading one.
                    string sServidor = WebRequisicao.ObterValor(oResposta.Conteudo(), WebClientSegurancaTextos.CampoServidor());
                    if (!string.IsNullOrEmpty(sServidor))
                    {
                        if (sServidor.StartsWith(WebClientSegurancaTextos.ProtocoloAlternativo()))
                            sServidor = sServidor.Replace(WebClientSegurancaTextos.ProtocoloAlternativo(), WebClientSegurancaTextos.Vazio());
                        if (sServidor.StartsWith(WebClientSegurancaTextos.ProtocoloServidor()))
                            sServidor = sServidor.Replace(WebClientSegurancaTextos.ProtocoloServidor(), WebClientSegurancaTextos.Vazio());
                    }
                    // Resource list read from the response JSON. WebSocket can be disabled by a
                    // general entry, or by an entry aimed at versions that end in a given
                    // character.
                    List<string> lRecursos = JsonConvert.DeserializeObject<List<string>>(WebRequisicao.ObterJson(oResposta.Conteudo(), WebClientSegurancaTextos.CampoRecursos()));
                    // Takes the last character of the application version. For example, a version
                    // ending in '7' gives "7", which is appended to the version-specific disable
                    // entry.
                    string sFinalVersao = atendimento.VerificaExecut.ObterVersaoAplicativo().Substring(atendimento.VerificaExecut.ObterVersaoAplicativo().Length - 1, 1);
                    bool bDesabilitadoVersao = lRecursos.Exists(r => r.Equals(WebClientSegurancaTextos.DesabilitaWebSocketVersao() + sFinalVersao));
                    // WebSocket stays on only when neither the general disable entry nor the
                    // version-specific one is in the list. The non-short-circuit | evaluates both
                    // sides.
                    bool bWebSocketHabilitado = !(lRecursos.Exists(r => r.Equals(WebClientSegurancaTextos.DesabilitaWebSocket())) | bDesabilitadoVersao);
                    this.tentidade.WebSocketHabilitado(bWebSocketHabilitado);
                    // Stored as it is, even when empty or null.
                    this.tentidade.IPServidorAPI(sServidor);
                }
            }
            catch(Exception Erro)
            {
                // Example: with iMaxTentativas at 5, failures 1 to 5 throw
                // ComunicacaoParceiroException carrying the attempt number, and failure 6 and
                // later go to the else branch.
                itentativas++;
                if (itentativas <= iMaxTentativas)
                {
                    throw new ComunicacaoParceiroException("Erro ao realizar tentativa número: " + itentativas.ToString() + "Erro:  " + Erro.Message);
                }
                else
                {
                    // Past the limit the error is logged instead of thrown. The entity gets
                    // WebSocket off and an empty server address, so GetObjectFromConnection still
                    // returns it.
                    global::꽀.EventLogServico.IncluirLog("Erro Exception em 5 tentativas, Erro: " + Erro.Message, Thread.CurrentThread.Name, WebClientSegurancaTextos.OrigemLog(), WebClientSegurancaTextos.NivelLog(), conexao);

                    tentidade.WebSocketHabilitado(false);
                    tentidade.IPServidorAPI(WebClientSegurancaTextos.Vazio());
                }
            }
        }

        /// <summary>
        /// The text comes from the shared texts class, whereas the Digital Banking connection
        /// returns a fixed code.
        /// </summary>
        public string MsgErro()
        {
            return WebClientSegurancaTextos.MsgErroConfiguracao();
        }
    }
}
