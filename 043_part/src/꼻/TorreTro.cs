/*
 * Runs a long-lived worker that keeps an external messaging communication library configured and
 * running while the service is active. IniciarServico is the thread entry point. It opens one
 * shared database connection, builds the maintenance helper on it, and then calls
 * AtivaIntegracaoRest repeatedly, waiting between passes. Each pass checks that integration is
 * enabled and gathers database, data-warehouse, proxy and token settings into one configuration
 * object. It hands that object to the library and polls the library's status until cancellation.
 * The methods share the cancellation flag, the connection and the last logged error message, and
 * the connection must be opened before any query runs.
 */
namespace 꼻 {
    using System;
    using System.Net;
    using System.Security;
    using System.Text;
    using Newtonsoft.Json;
    using OnvioMessengerCommons.Models;
    using ConexoesDBODBC.Sybase;
    using System.Threading;
using Microsoft.Win32;
using cnt = atendimento.constants;
using 꾈;
using 꽀;
using 꽷;
using 꽫;
using ConexoesDBODBC.Util;
using System.Data;
using atendimento.constants;

    public class TorreTro {
        public const int MARGEM_MINUTOS = 1;

        /// <summary>
        /// Set only by WaitOrTimerCallBackStop when the cancellation source fires during a wait;
        /// once true, both loops stop and later waits return immediately.
        /// </summary>
        private bool token_cancelado;

        /// <summary>
        /// Backing field for EM_EXECUCAO; true from the moment the connection and maintenance
        /// helper are ready until the finally block of IniciarServico runs.
        /// </summary>
        private bool chat_ok;

        /// <summary>
        /// Single connection opened in AbreconexaoDB and used by every query and log call here and
        /// by the maintenance helper.
        /// </summary>
        private MultiConexaoSybase conexaoDB;

        private MultiBasesMaintenance limpezaDadosMultibases;

        private CancellationTokenSource source;

        /// <summary>
        /// Last error message that was logged; new errors are compared against it so that a message
        /// repeated on each cycle is written to the log only once.
        /// </summary>
        private string erro = strings.CARACTERE_VAZIO;

        public bool EM_EXECUCAO {
            get { return chat_ok; }
            set { chat_ok = value; }
        }

        private MultiConexaoSybase CONEXAO {
            get { return conexaoDB; }
            set { conexaoDB = value; }
        }

        private MultiBasesMaintenance ATENDIMENTO_LIMPEZA_DADOS_MULTIBASES {
            get { return limpezaDadosMultibases; }
            set { limpezaDadosMultibases = value; }
        }

        private string ULTIMA_EXECUCAO_PASSO {
            get { return erro; }
            set { erro = value; }
        }

        /// <summary>
        /// The source is only read through its token's wait handle; cancelling it ends the current
        /// wait and then both loops.
        /// </summary>
        public TorreTro(CancellationTokenSource source) {
            this.source = source;
        }

        /// <summary>
        /// Failures are logged and swallowed, so IniciarServico proceeds into its loop even when
        /// connecting fails.
        /// </summary>
        private void AbreconexaoDB() {
            try {
                CONEXAO = new MultiConexaoSybase();
                CONEXAO.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                CONEXAO.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), message.TRACE_Abertura_Conexao);
            } catch (Exception e) {
                global::꽀.EventLogServico.IncluirLog(message.EX_Erro_Generico + e.Message, Thread.CurrentThread.Name, message.LogTrace_Local_APP, cnt.Strings.APP_NAME_DORLEVEX, CONEXAO);
            }
        }

        private void FechaConexaoDB() {
            try {
                // The null check covers a failed construction in AbreconexaoDB; exceptions are
                // swallowed so the finally block in IniciarServico still clears EM_EXECUCAO.
                CONEXAO?.Desconectar();
            } catch {
            }
        }

        /// <summary>
        /// Returns the wait in minutes between passes, read from the local machine registry. A
        /// missing intermediate subkey makes the chained OpenSubKey throw on null, and a missing or
        /// non-numeric value throws while parsing; both cases fall back to 1. For example, a stored
        /// value of 5 gives five-minute waits.
        /// </summary>
        public int RecuperarIntervaloNovaConsultaEnviometro() {
            var result = 1;
            try {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(cnt.Strings.comum).OpenSubKey(cnt.Strings.Dominio).OpenSubKey(cnt.Strings.Atendimento);
                if (registryKey != null) {
                    try {
                        result = int.Parse(registryKey.GetValue(cnt.Strings.TempoIntervaloAPI).ToString());
                    } catch (Exception) {
                        result = 1;
                    }
                }
            } catch (Exception) {
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// One integration pass. It returns at once when integration is disabled or no token could
        /// be obtained; otherwise it stays in its polling loop until cancellation. IniciarServico
        /// must have created ATENDIMENTO_LIMPEZA_DADOS_MULTIBASES first.
        /// </summary>
        public void AtivaIntegracaoRest() {
            try {
                if (ATENDIMENTO_LIMPEZA_DADOS_MULTIBASES.EstaHabilitadaIntegracao()) {
                    LeitorConfiguracao leitorConfiguracao;
                    // An empty configured path selects the reader's default location.
                    if (string.IsNullOrEmpty(LeitorConfiguracao.CAMINHO_CONFIGURACAO)) {
                        leitorConfiguracao = new LeitorConfiguracao();
                    } else {
                        leitorConfiguracao = new LeitorConfiguracao(LeitorConfiguracao.CAMINHO_CONFIGURACAO);
                    }

                    // Proxy and data-warehouse passwords are copied character by character into
                    // SecureString instances before being placed in the configuration.
                    var passwordProxy = new SecureString();
                    if (!string.IsNullOrEmpty(atendimento.DadosProxy.isSenha)) {
                        foreach (char passwordProxyChar in atendimento.DadosProxy.isSenha) {
                            passwordProxy.AppendChar(passwordProxyChar);
                        }
                    }

                    var senhaBanco = global::꼻.꼻꼟.꽫();
                    var senhaBancoDW = new SecureString();
                    foreach (char senhaBancoDWChar in leitorConfiguracao.LerValor(strings.CHAVE_SENHA_DW, true, strings.CARACTERE_VAZIO)) {
                        senhaBancoDW.AppendChar(senhaBancoDWChar);
                    }

                    // A null token means ConfigurarToken already handled the reason; the pass ends
                    // and IniciarServico retries after the next wait.
                    var token = ConfigurarToken();
                    if (token != null) {
                        var configuracao = new OnvioMessengerConfiguration {
                            CompanyId = ObterCompanyId(),
                            HostSocket = ObterHostSocket(),
                            Token = token,
                            UseProxy = atendimento.DadosProxy.ibUtilizaProxy,
                            HostProxy = atendimento.DadosProxy.isEnderecoProxy,
                            PortProxy = atendimento.DadosProxy.iiPorta,
                            UserProxy = atendimento.DadosProxy.isUsuario,
                            PasswordProxy = passwordProxy,
                            Datacenter = global::꽀.EventLogServico.DataCenter,
                            DBServer = global::꽀.FonteDadosServico.NomeConexao(),
                            DBUser = global::꼻.꼻꼟.꽀(),
                            DBPass = senhaBanco,
                            DBConnectionIdentifier = strings.IDENTIFICADOR_CONEXAO_DB,
                            DBNameDW = leitorConfiguracao.LerValor(strings.CHAVE_NOME_DW, false, strings.CARACTERE_VAZIO),
                            DBHostDW = leitorConfiguracao.LerValor(strings.CHAVE_HOST_DW, false, strings.CARACTERE_VAZIO)
                        };

                        int portaDW;
                        // The port is set only when the stored text parses as an integer, so an
                        // empty or malformed value leaves DBPortDW at its default.
                        if (int.TryParse(leitorConfiguracao.LerValor(strings.CHAVE_PORTA_DW, false, strings.CARACTERE_VAZIO), out portaDW)) {
                            configuracao.DBPortDW = portaDW;
                        }

                        configuracao.DBUserDW = leitorConfiguracao.LerValor(strings.CHAVE_USUARIO_DW, false, strings.CARACTERE_VAZIO);
                        configuracao.DBPassDW = senhaBancoDW;

                        // The library must receive the configuration before StartComunication is
                        // called; the restart below repeats the same order.
                        CONFIGURACAO_ENVIOMETRO(configuracao);
                        LanneVik.InterfaceDLL.StartComunication();

                        while (!token_cancelado) {
                            // When the status reports 3, communication is stopped, a fresh token
                            // is requested and the configuration is resent before starting again.
                            if (LanneVik.InterfaceDLL.GetComunicationStatus() == 3) {
                                LanneVik.InterfaceDLL.StopComunication();
                                configuracao.Token = ConfigurarToken();
                                CONFIGURACAO_ENVIOMETRO(configuracao);
                                LanneVik.InterfaceDLL.StartComunication();
                            }

                            // Only data-center installations check for stalled operations on each
                            // cycle.
                            if (global::꽀.EventLogServico.DataCenter) {
                                VerificaOperacoesMonitoradas();
                            }

                            WaitOrTimerCallBackStop(RecuperarIntervaloNovaConsultaEnviometro());
                        }

                        // Reached once cancellation ends the loop.
                        LanneVik.InterfaceDLL.StopComunication();
                    }
                }
            }
            catch (Exception exception) {
                // An error whose message equals the previous one is not logged again, so a
                // persisting failure produces one log entry instead of one per retry.
                if (ULTIMA_EXECUCAO_PASSO.Equals(exception.Message)) {
                    return;
                }

                ULTIMA_EXECUCAO_PASSO = exception.Message;
                global::꽀.EventLogServico.IncluirLog(
                    cnt.Strings.LOG_ONVIO_ERRO_EXECUCAO + exception.GetType().FullName + cnt.Strings.LOG_ONVIO_MOTIVO + exception.Message,
                    Thread.CurrentThread.Name,
                    message.LogTrace_Erro_Localizado_Servico,
                    cnt.Strings.APP_NAME_DORLEVEX,
                    CONEXAO);
            }
        }

        /// <summary>
        /// Thread entry point whose state argument must be an IntegrationWorkerManager; the cast
        /// sits inside the try, so a cast failure still runs the finally block.
        /// </summary>
        public void IniciarServico(object stateInfo) {
            try {
                global::꽀.IntegrationWorkerManager args = (global::꽀.IntegrationWorkerManager)stateInfo;
                int idCentral = global::꽷.ThreadNameRegistry.GetCurrentThreadId();

                // Registers the current thread id together with its name before any work starts.
                args.EnvironmentManager.TryRegister(idCentral, Thread.CurrentThread.Name);
                AbreconexaoDB();

                // The maintenance helper is built on the connection that was just opened, so
                // AbreconexaoDB must run first.
                ATENDIMENTO_LIMPEZA_DADOS_MULTIBASES = new MultiBasesMaintenance(CONEXAO);
                EM_EXECUCAO = true;

                while (!token_cancelado) {
                    AtivaIntegracaoRest();

                    // Avoids starting another wait once cancellation was already seen inside
                    // AtivaIntegracaoRest.
                    if (!token_cancelado) {
                        WaitOrTimerCallBackStop(RecuperarIntervaloNovaConsultaEnviometro());
                    }
                }
            } finally {
                // Runs on cancellation or on any exception, so the connection is released and
                // EM_EXECUCAO reports false after the thread leaves.
                FechaConexaoDB();
                EM_EXECUCAO = false;
            }
        }

        /// <summary>
        /// Passes the configuration as JSON text, encoded with Windows code page 1252 and then
        /// Base64, so the library receives a plain ASCII string.
        /// </summary>
        private void CONFIGURACAO_ENVIOMETRO(OnvioMessengerConfiguration connectionDTO) {
            LanneVik.InterfaceDLL.ConfigComunication(Convert.ToBase64String(Encoding.GetEncoding(1252).GetBytes(JsonConvert.SerializeObject(connectionDTO))));
        }

        /// <summary>
        /// Obtains an access token by posting the stored encrypted user access to a login endpoint.
        /// Returns null when the configuration is missing, is inactive or has no encrypted access.
        /// It also returns null when the server URL is null, when the response is not 200 OK, or
        /// when parsing fails. Every one of these cases is logged except the null URL.
        /// </summary>
        private SecureString ConfigurarToken() {
            SecureString token = null;
            try {
                var execucaoConfiguracaoWasus = new ExecucaoRotinaAutomatica();
                var serverConfigurationDto = new ServerConfigurationDAO().GetServerConfiguration();
                if (serverConfigurationDto == null) {
                    throw new NotExistConfigurationException(message.MSG_Odorizador_Configuracao_Nao_Encontrada);
                }

                if (!serverConfigurationDto.IsActive()) {
                    throw new NotExistConfigurationException(message.MSG_Configuracao_Delete);
                }

                if (serverConfigurationDto.GetUserAccessEncrypted() == null) {
                    throw new NotExistConfigurationException(message.MSG_Odorizador_ErroConectarIntegrador);
                }

                // A null server URL alone ends the method with a null token and no log entry.
                if (serverConfigurationDto.GetUserAccessEncrypted() != null && serverConfigurationDto.GetServerUrl() != null) {
                    var login = execucaoConfiguracaoWasus.CriarRequisicao(
                        ConexaoGestao.ENDERECO_HTTP,
                        message.URI_Get_Login,
                        RequisicaoRest.EMethod.POST,
                        serverConfigurationDto.GetUserAccessEncrypted());

                    login.AddHeader(strings.HEADER_CONTENT_TYPE_JSON);
                    login.WithByteArray(CertificateSecrets.GetToken());

                    var passwordApiGestao = login.Post(strings.CARACTERE_VAZIO);
                    if (passwordApiGestao.Status == HttpStatusCode.OK) {
                        try {
                            // The token is the Result field of the JSON body with its first four
                            // characters removed; a Result shorter than four characters throws,
                            // the inner catch logs it, and the token stays null.
                            var unformatedPassword = JsonConvert.DeserializeObject<TokenRetorno>(passwordApiGestao.Content).Result.Remove(0, 4);

                            token = new SecureString();
                            foreach (char unformatedPasswordChar in unformatedPassword) {
                                token.AppendChar(unformatedPasswordChar);
                            }
                        } catch (Exception ex) {
                            global::꽀.EventLogServico.IncluirLog(message.MSG_Erro_Erro_Connexao_WBS + ex.Message, Thread.CurrentThread.Name, message.TRACEID_Erro_PrefParser, cnt.Strings.APP_NAME_DORLEVEX, CONEXAO);
                        }
                    } else {
                        global::꽀.EventLogServico.IncluirLog(message.MSG_Falhar_Obter_Token, Thread.CurrentThread.Name, message.MSG_Erro_Falhar_Obeter_Token, cnt.Strings.APP_NAME_DORLEVEX, CONEXAO);
                    }
                }

            } catch (NotExistConfigurationException nece) {
                // Configuration problems are logged once per distinct message, using the same
                // last-message field as AtivaIntegracaoRest.
                if (!ULTIMA_EXECUCAO_PASSO.Equals(nece.Message)) {
                    ULTIMA_EXECUCAO_PASSO = nece.Message;
                    global::꽀.EventLogServico.IncluirLog(nece.Message, Thread.CurrentThread.Name, message.TRACEID_Erro_Connexao_WBS, cnt.Strings.APP_NAME_DORLEVEX, CONEXAO);
                }

            } catch (Exception ex) {
                global::꽀.EventLogServico.IncluirLog(message.MSG_Erro_Erro_Connexao_WBS + ex.Message, Thread.CurrentThread.Name, message.TRACEID_Erro_CallBack, cnt.Strings.APP_NAME_DORLEVEX, CONEXAO);
            }

            return token;
        }

        /// <summary>
        /// Blocks for the given number of minutes or until the cancellation source fires. WaitOne
        /// returns true only when signalled, which sets token_cancelado and ends both loops; a
        /// timeout returns false and the loop continues.
        /// </summary>
        private void WaitOrTimerCallBackStop(int waitOfMinutes) {
            if (token_cancelado) {
                return;
            }

            TimeSpan timeSpan = TimeSpan.FromMinutes(waitOfMinutes);
            token_cancelado = source.Token.WaitHandle.WaitOne(timeSpan);
        }

        /// <summary>
        /// Reads the first server configuration row with code 1 and returns its id; no row, a null
        /// id or any query error yields Guid.Empty.
        /// </summary>
        public Guid ObterCompanyId() {
            Guid result = Guid.Empty;
            try {
                string sqlText = new SP_CONSULTA_CONFIG_SERVIDOR_SELECT {
                    PARAM_COD = 1
                }.GenerateSqlQuery(false);
                ODBCManager commandObject = new ODBCManager {
                    CommandModel = sqlText,
                    TableName = Constants.TABLE_NAME_SP_CONSULTA_CONFIG_SERVIDOR_SELECT
                };
                using (DataTable dt = CONEXAO.GetDataTable(commandObject, false)) {
                    if (dt.Rows.Count > 0) {
                        SP_CONSULTA_CONFIG_SERVIDOR_SELECT configServidor = new SP_CONSULTA_CONFIG_SERVIDOR_SELECT();
                        configServidor.FillFromDataRow(dt.Rows[0]);
                        return result = configServidor._ID.GetValueOrDefault();
                    }
                }
            }
            catch {
            }

            return result;
        }

        /// <summary>
        /// Finds operations with service status 1 whose last log time is older than their
        /// time-to-live in minutes, marks each one with status -2 and queues a restart record for
        /// it. Exceptions are not caught here, so they end the current pass through the catch in
        /// AtivaIntegracaoRest.
        /// </summary>
        private void VerificaOperacoesMonitoradas() {
            string sqlText = IntegracaoSQL.ObterOperacaoMonitorada();

            ODBCManager commandObject = new ODBCManager {
                CommandModel = sqlText, TableName = Constants.TABLE_NAME_SP_CONSULTA_OPERACOES_REINICIO_SERVICO
            };
            commandObject.AddArgumentsValue(Constants.PARAM_STATUS_SERVICO, 1);
            using (DataTable dt = CONEXAO.GetDataTable(commandObject, false)) {
                foreach (DataRow linha in dt.Rows) {
                    // Columns are read by position as operation id, time-to-live and last log
                    // time; the third value must already be a DateTime or the cast throws.
                    string operation = linha[0].ToString();
                    long ttl = long.Parse(linha[1].ToString());
                    DateTime dataLog = (DateTime)linha[2];
                    DateTime now;

                    now = DateTime.Now;
                    // Round-trips the current time through its default string format, which drops
                    // sub-second precision before the difference is taken.
                    now = DateTime.Parse(now.ToString());
                    TimeSpan diffTime = now.Subtract(dataLog);

                    // Example: a last log at 10:00, a current time of 10:07 and a time-to-live of
                    // 5 give 7 minutes, which exceeds 5, so the operation is restarted; at 10:04
                    // it would be skipped.
                    if (diffTime.TotalMinutes <= ttl)
                        continue;
                    string strUpdate = IntegracaoSQL.AtualizaStatusOperacoes();

                    ODBCManager commandObject2 = new ODBCManager {CommandModel = strUpdate};
                    commandObject2.AddArgumentsValue(Constants.PARAM_STATUS_SERVICO, -2);
                    commandObject2.AddArgumentsValue(Constants.PARAM_OPERATIONS_STATUS, 1);

                    commandObject2.AddArgumentsValue(Constants.PARAM_ID, operation);
                    CONEXAO.ExecuteCommand(commandObject2, false);

                    ODBCManager commandObject3 = new ODBCManager {
                        CommandModel = IntegracaoSQL.ConsultaNomeServicoPorOperation(),
                        TableName = Constants.TABLE_NAME_SP_CONSULTA_OPERACOES_SERVICO
                    };
                    commandObject3.AddArgumentsValue(Constants.PARAM_ID, operation);
                    using (DataTable newDt = CONEXAO.GetDataTable(commandObject3, false)) {
                        // Expects at least one service row for the operation, since an empty
                        // result throws on Rows[0]; a positive callback value selects the callback
                        // variant of the restart insert.
                        bool IsCallbackService = Convert.ToInt64(newDt.Rows[0][Constants.PARAM_SERVICE_CALLBACK]) > 0;

                        ODBCManager commandObject4 = new ODBCManager();
                        StringBuilder strInsert = new StringBuilder();

                        // The discard lets the conditional expression choose which insert text is
                        // appended.
                        _ = IsCallbackService ? strInsert.Append(IntegracaoSQL.InsereOperacoesReinicioCallback()) : strInsert.Append(IntegracaoSQL.InsereOperacoesReinicio());

                        commandObject4.AddArgumentsValue(Constants.PARAM_DESCRICAO, strings.DESCRICAO_REINICIO_OPERACAO);

                        commandObject4.AddArgumentsValue(Constants.PARAM_ID, operation);
                        commandObject4.CommandModel = strInsert.ToString();
                        CONEXAO.ExecuteCommand(commandObject4, false);
                    }
                }

            }
        }

        /// <summary>
        /// Builds the socket host by replacing the environment marker in the URL template. The
        /// marker is removed for an empty or production environment; otherwise it becomes the
        /// environment name followed by the separator.
        /// </summary>
        private string ObterHostSocket() {
            var hostSocket = strings.CARACTERE_VAZIO;
            var ambiente = strings.CARACTERE_VAZIO;
            ambiente = ObterAmbiente();
            if (string.IsNullOrEmpty(ambiente) || ambiente.Equals(strings.AMBIENTE_PRODUCAO)) {
                hostSocket = strings.URL_HOST_SOCKET.Replace(strings.MARCADOR_AMBIENTE, strings.CARACTERE_VAZIO);
            } else {
                hostSocket = strings.URL_HOST_SOCKET.Replace(strings.MARCADOR_AMBIENTE, string.Concat(ambiente, strings.SEPARADOR_AMBIENTE));
            }

            return hostSocket;
        }

        /// <summary>
        /// Reads the messenger environment name from the registry and lowercases it, returning the
        /// empty constant when the key or value is missing. ObterHostSocket therefore compares
        /// lowercase text against the production constant.
        /// </summary>
        private string ObterAmbiente() {
            var ambiente = strings.CARACTERE_VAZIO;
            try {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(cnt.Strings.comum).OpenSubKey(cnt.Strings.Dominio).OpenSubKey(cnt.Strings.Atendimento).OpenSubKey(cnt.Strings.ChaveMessenger);
                if (registryKey != null) {
                    try {
                        ambiente = registryKey.GetValue(cnt.Strings.Ambiente).ToString().ToLower();
                    } catch {
                        ambiente = strings.CARACTERE_VAZIO;
                    }
                }
            } catch {
                ambiente = strings.CARACTERE_VAZIO;
            }

            return ambiente;
        }
    }
}
