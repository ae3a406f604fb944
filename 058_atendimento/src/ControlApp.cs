/*
 * Controls the agent's database link. It owns the connection wrapper, the SQL and registry helpers
 * and the shared settings object, and keeps AppData's connection flags in step with connection
 * events and ODBC errors. of_load_Data must run before of_connect_database: with an empty
 * ConnectionName, the connect step reports success without connecting. The version, concurrency,
 * audit and table-existence checks all query through the same connection, and several of them
 * first require BDisConnected to be true. In data-center mode, failures are written to the
 * physical log and the process exits; otherwise they are shown in message boxes.
 */
using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using ConexoesDBODBC;
using System.Data;
using System.Data.Odbc;


namespace atendimento
{
    class ControlApp
    {
        /// <summary>
        /// Shared by every query in this class; its state-change event drives alterouEstadoConexao.
        /// </summary>
        public MultiConexaoSybase iConnection = new MultiConexaoSybase();
        public ControlSQL AppSQL = new ControlSQL();
        public ControlRegedit Regedit = new ControlRegedit();
        public ApplicationDataDefault AppData = new ApplicationDataDefault();

        /// <summary>
        /// Base name of the embedded resource set that of_get_text reads; of_set_language replaces
        /// the part after the dot.
        /// </summary>
        public string LanguageResource = "atendimento.portugues";
        /// <summary>
        /// Values stored in DataBaseError; 0 means there is no pending failure to report.
        /// </summary>
        long DATABASEWITHOUTERROR =  0L;		
        /// <summary>
        /// Also used as the suffix of the message key, giving msgError_1.
        /// </summary>
        long DATABASECANNOTCONNECT = 1L;
        /// <summary>
        /// With the counter starting at 1 and this limit at 1, only one connect attempt is allowed
        /// until of_connect_database is called with abReset set.
        /// </summary>
        long DATABASEMAXRECONNECTATTEMP = 1L;
        /// <summary>
        /// Set by a failed connect and cleared by the same call once the failure is reported.
        /// </summary>
        public long DataBaseError = 0L;
        public long DataBaseReconnectCount = 1L;
       
        //Services
        public bool ibDBlostConnection = false;
        public bool ibServiceStart = false;
        public bool idServiceStarting = false;
        public ControleVersao controleVersao;

        /// <summary>
        /// Subscribing here means every later state change of iConnection updates AppData's flags.
        /// </summary>
        public ControlApp()
        {
            iConnection.alterouEstadoConexao += new Action<int>(alterouEstadoConexao);
            controleVersao = new ControleVersao();
        }

        /// <summary>
        /// A connected state sets BDisConnected and clears the lost flag. Disconnected and lost
        /// both clear BDisConnected and BDStartConnect, and only lost also raises
        /// ibDBlostConnection and writes a log entry. A reconnect only logs, and unknown states are
        /// ignored.
        /// </summary>
        public void alterouEstadoConexao(int aiEstado)
        {
            switch (aiEstado)
            {
                case MultiConexaoSybase.CONECTADO: 
                    {         
                        AppData.BDisConnected = true;
                        ibDBlostConnection = false;
                        break;
                    }
                case MultiConexaoSybase.DESCONECTADO:
                    {
                        AppData.BDisConnected = false;
                        AppData.BDStartConnect = false;
                        break;
                    }
                case MultiConexaoSybase.CONEXAO_PERDIDA:
                    {
                        AppData.BDisConnected = false;
                        AppData.BDStartConnect = false;
                        ibDBlostConnection = true;
                        ControleEventLog.of_incluir_log("Conexão com o banco de dados perdida.");
                        break;
                    }
                case MultiConexaoSybase.CONEXAO_RECONECTOU:
                    {
                        ControleEventLog.of_incluir_log("Conexão com o banco de dados reestabelecida.");
                        break;
                    }
                default: { break; }
            }
        }
        
         /// <summary>
         /// Reports an ODBC error by the native code of its first entry. Only the
         /// communication-error code marks the connection as lost, but every code is reported. In
         /// data-center mode, the message goes to the physical log and the process exits with code
         /// 0; otherwise a warning box blocks until it is closed. Anything thrown while reporting
         /// is logged under Agente instead of being passed on.
         /// </summary>
         public void of_verify_exception(OdbcException error)
        {
            try
            {
                int ErrorCode = error.Errors[0].NativeError;
       
                if (ErrorCode == MultiConexaoSybase.COMMERROR)
                {
                    AppData.BDisConnected = false;
                    AppData.BDStartConnect = false;
                    ibDBlostConnection = true;
                }
                
                string mensagemLog = "Erro de comunicação com o banco de dados [" + ErrorCode.ToString() + "]:" + error.Message;
                if (Regedit.ibDataCenter)
                {
                    ControleEventLog.of_incluir_logFisicoErro(mensagemLog, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                    System.Environment.Exit(0);
                }
                else
                {
                    MessageBox.Show(mensagemLog, of_get_text("msgTitleWarning"), MessageBoxButtons.OK);
                }
            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_logFisicoErro("of_verify_exception: " + exc.Message, ControleEventLog.DATACENTERERRO_SISTEMA, "Agente");
            }
        }

        /// <summary>
        /// Compares this build's VersionStart with the higher of the two versions returned by the
        /// version query, as text, after left-padding each to eight characters with zeros. Returns
        /// false when this build sorts after that version or on any exception; an equal or older
        /// build returns true.
        /// </summary>
        public bool of_verify_AppVersion()
        {
            bool ResultOK = true; 
            string ThisAppVersion = AppData.VersionStart;
            string VersionAPP1 = "";
            string VersionAPP2 = "";
            string VersionApp = "";
            long LongResult = -1;
            BindingSource iBindingSource = new BindingSource();
            try
            {
                iBindingSource.DataSource = iConnection.getDadosSelect(AppSQL.of_get_SystemVersion(), "verificar_versoes");
                // If several rows come back, the last row's values win; with no rows, both
                // versions stay empty.
                foreach (DataRowView drv in iBindingSource)
                {
                    VersionAPP1 = drv["VERSAO1"].ToString();
                    VersionAPP2 = drv["VERSAO2"].ToString();
                }
  
                // Example: 8.2C-01 becomes 08.2C-01, and an empty value becomes 00000000, so with
                // no rows the default VersionStart sorts after it and the check fails. Values
                // already eight characters or longer are left as they are.
                VersionAPP1 = VersionAPP1.PadLeft(8, '0');
                VersionAPP2 = VersionAPP2.PadLeft(8, '0');
                ThisAppVersion = ThisAppVersion.PadLeft(8, '0');

                // Takes the larger of the two database versions; on a tie, either one serves.
                switch (VersionAPP1.CompareTo(VersionAPP2))
                {              
                    case -1:
                        {
                            VersionApp = VersionAPP2;
                            break;
                        }
                    case 0:
                        {
                            VersionApp = VersionAPP1;
                            break;
                        }
                    case 1:
                        {
                            VersionApp = VersionAPP1;
                            break;
                        }
                }


                // Only a result of 1, meaning this build sorts later, fails the check.
                LongResult = ThisAppVersion.CompareTo(VersionApp);
                if (LongResult == 1L)
                {
                        ResultOK = false;
                }       
            }
            catch (Exception exc)
            {
                System.Console.WriteLine("of_verify_AppVersion:" + exc.Message);
                ResultOK = false;
            }

            return ResultOK;
        }

        /// <summary>
        /// Returns true only when connected and ControleConcorrencia refuses to let the service
        /// start; the ref parameter then receives the machine name it reported. When not connected
        /// or on an exception, the result is false and the ref argument gets the collected name,
        /// which is empty if none was set.
        /// </summary>
        public bool of_verify_ServiceIsConnectedFromAnotherMachine(ref string asNomeMaquinaBanco)
        {
            bool ResultOK = false;
            string nomeMaquinaBanco = "";

            AppSQL.of_get_ServiceIsActive();
            if (AppData.BDisConnected)
            {
                try
                {
                    ControleConcorrencia iControleConcorrencia = new ControleConcorrencia(iConnection);
                    ResultOK = !iControleConcorrencia.permiteIniciarServico(ref nomeMaquinaBanco);                        
                   
                }
                catch (Exception exc)
                {
                    System.Console.WriteLine("of_verify_ServiceIsConnectedFromAnotherMachine: " + exc.Message);
                    ResultOK = false;
                }
            }

            asNomeMaquinaBanco = nomeMaquinaBanco;

            return ResultOK;
        }

        /// <summary>
        /// Runs only for a local, non-data-center connection, right after this instance connects. A
        /// count above 1 for the agent's database user is treated as another agent already running,
        /// which ends this process. Errors in the count are logged and startup continues.
        /// </summary>
        public void of_verificarConexoesUsuario()
        {
            if (!ControleEventLog.ibDataCenter && !iConnection.ibConexaoRemota)
            {
                try
                {
                    int quantidadeConexoes = iConnection.QuantidadeConexoesUsuarioConectado("USER_DORLEVEX");

                    if (quantidadeConexoes > 1)
                    {
                        string mensagem = "O Agente de Comunicação já esta sendo executado.";

                        if (ControleEventLog.ibDataCenter)
                        {
                            ControleEventLog.of_incluir_logFisicoErro(mensagem, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                        }
                        else
                        {
                            MessageBox.Show(mensagem);
                        }

                        // The connection is closed before exiting so this instance leaves no
                        // session open.
                        iConnection.desconectar();
                        System.Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    ControleEventLog.of_incluir_logFisicoErro(ex.Message, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                }
            }
        }

        /// <summary>
        /// Allows one attempt per allowance. A failure raises DataBaseReconnectCount from 1 to 2,
        /// so later calls skip the attempt and return false until abReset sets it back to 1.
        /// Already being connected returns true without reconnecting. A failure is reported once,
        /// by a message box or, in data-center mode, by the physical log followed by process exit.
        /// </summary>
        public bool of_connect_database(bool abReset = false)
        {
            bool ResultOK = false;
            string nomeMaquinaBanco = "";
            int codigoErro = 0;

            if (abReset)
            {
                DataBaseReconnectCount = DATABASEMAXRECONNECTATTEMP;
            }

            // When the count is past the limit, nothing is attempted and the result stays false.
            if (DataBaseReconnectCount <= DATABASEMAXRECONNECTATTEMP)
            {
                if (!AppData.BDisConnected)
                {
                    // BDStartConnect is true only while the attempt runs and is cleared right
                    // after it, on success and on failure alike.
                    AppData.BDStartConnect = true;
                    try
                    {
                        AppData.BDisConnected = false;
                        if (AppData.ConnectionName != "")
                        {
                            try
                            {
                                // The flags are set only after conectar returns; if it throws,
                                // BDisConnected and ResultOK both stay false.
                                iConnection.conectar(AppData.ConnectionName, AppData.DBuser, AppData.DBpass, "connect_database");
                                iConnection.ibDataCenter = ControleEventLog.ibDataCenter;
                                AppData.BDisConnected = true;
                                ibDBlostConnection = false;
                                ResultOK = true;

                                // This call may end the process when another agent is already
                                // connected.
                                of_verificarConexoesUsuario();
                            }
                            catch (OdbcException commError)
                            {
                                // The native code chooses the message text below; non-ODBC
                                // exceptions go to the outer catch and leave the code at 0.
                                codigoErro = commError.Errors[0].NativeError;
                                string mensagemLog = "Erro na conexão com o banco de dados: " + commError.Message;
                                ControleEventLog.of_incluir_log(mensagemLog, "Erro");

                            }                           
                        }
                        else
                        {
                            DataBaseError = DATABASEWITHOUTERROR;
                            // An empty connection name counts as success even though BDisConnected
                            // stays false.
                            ResultOK = true;
                        }
                    }
                    catch
                    {
                        AppData.BDisConnected = false;
                        ResultOK = false;
                    }

                    AppData.BDStartConnect = false;
                    if (!ResultOK)
                    {
                        if (DataBaseReconnectCount <= DATABASEMAXRECONNECTATTEMP)
                        {
                            DataBaseError = DATABASECANNOTCONNECT;
                        }
                        // Example: after a failure the count goes from 1 to 2, so the next call
                        // without abReset goes straight to the return with false.
                        DataBaseReconnectCount++;
                    }
                }
                else
                {
                    ResultOK = true;
                }
            }

            // Clearing DataBaseError before reporting keeps the same failure from being shown
            // again on the next call.
            if (DataBaseError != DATABASEWITHOUTERROR)
            {
                long LError = DataBaseError;
                DataBaseError = DATABASEWITHOUTERROR;

                // The text shown depends on the native code: a communication error gives
                // msgError_1 and an authentication error gives msgVersionStart; any other code
                // leaves the text empty.
                if (codigoErro == MultiConexaoSybase.COMMERROR)
                {
                    nomeMaquinaBanco = of_get_text("msgError_" + System.Convert.ToString(LError));
                }
                if (codigoErro == MultiConexaoSybase.AUTHERROR)
                {
                    nomeMaquinaBanco = of_get_text("msgVersionStart");
                }

                  if (!Regedit.ibDataCenter)
                    {
                        MessageBox.Show(nomeMaquinaBanco, of_get_text("msgTitleAttention"), MessageBoxButtons.OK);
                    }
                    else
                    {
                        ControleEventLog.of_incluir_logFisicoErro(nomeMaquinaBanco, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                        System.Environment.Exit(0);
                    }

                ResultOK = false;
            }

            return ResultOK;
        }
       
        /// <summary>
        /// Always returns true. Errors from desconectar are ignored and both flags are cleared
        /// either way, so callers can treat the connection as closed.
        /// </summary>
        public bool of_disconnect_database()
        {
            bool ResultOK = true;

            try
            {
                iConnection.desconectar();
            }
            catch { }

            AppData.BDisConnected = false;
            AppData.BDStartConnect = false;
        
            return ResultOK;
        }

        /// <summary>
        /// Builds a ResourceManager for the current LanguageResource on every call, so a language
        /// change applies to the next lookup. A missing key makes GetString return null, while a
        /// failure to find the resource set throws and falls back to returning the key itself.
        /// </summary>
        public string of_get_text(string asField)
        {
            ResourceManager RM = new ResourceManager(LanguageResource, Assembly.GetExecutingAssembly());
            string ResultOUT = asField;
            try
            {
                ResultOUT = RM.GetString(asField);
            }
            catch
            {
                ResultOUT = asField;
            }

            return ResultOUT;
        }

        public void of_set_language(string asLanguage)
        {
            // Example: an argument x gives atendimento.x, which has to match an embedded resource
            // for lookups to succeed.
            LanguageResource = "atendimento." + asLanguage;
        }

        public ApplicationDataDefault of_get_ApplicationData()
        {
            return AppData;
        }

        /// <summary>
        /// Reads the agent settings from the registry into AppData. In data-center mode, the
        /// connection name and the automatic-start flag come from Regedit's data-center values
        /// instead, and ControleEventLog switches to data-center logging with that connection name
        /// and log folder. If any read throws, the method logs and returns false, and fields read
        /// before the failure keep their new values.
        /// </summary>
        public bool of_load_Data()
        {
            bool ResultOK = true;
            try
            {
                AppData.ConnectionName = Regedit.of_get_AgentRegistryfield("NomeConexao");
                AppData.AutomaticServiceStart = Regedit.of_get_AgentRegistryfield("ServicoAutomatizado");
                AppData.ProxyActive = Regedit.of_get_AgentRegistryfield("ProxyHabilitado");
                AppData.ProxyAddress = Regedit.of_get_AgentRegistryfield("ProxyEndereco");
                AppData.ProxyPort = Regedit.of_get_AgentRegistryfield("ProxyPorta");
                AppData.ProxyUser = Regedit.of_get_AgentRegistryfield("ProxyUsuario");
                AppData.ProxyPass = Regedit.of_get_AgentRegistryfield("ProxySenha");

                if (Regedit.ibDataCenter)
                {
                    AppData.ConnectionName = Regedit.isNomeConexao;
                    if (Regedit.ibIniciarAutomaticamente)
                    {
                        // Stored as the string 1 or 0, in the same form as the default value.
                        AppData.AutomaticServiceStart = "1";
                    }
                    else
                    {
                        AppData.AutomaticServiceStart = "0";
                    }
                    ControleEventLog.NomeConexao = Regedit.isNomeConexao;
                    ControleEventLog.ibDataCenter = true;
                    // The path gets a trailing backslash, then doubled backslashes collapse to
                    // one, except a leading network-share prefix.
                    ControleEventLog.CaminhoLog = Regedit.isCaminhoLog + "\\";
                    // Example: C:\logs and C:\logs\ both become C:\logs\, and \\srv\logs keeps its
                    // two leading backslashes as \\srv\logs\.
                    ControleEventLog.CaminhoLog = (ControleEventLog.CaminhoLog.StartsWith(@"\\") ? @"\" : "") + ControleEventLog.CaminhoLog.Replace(@"\\", @"\");
                }
            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_log("of_loadData: " + exc.Message, "Erro");
                ResultOK = false;
            }
            return ResultOK;
        }

        /// <summary>
        /// Decides from the code of realizaVerificacoesVersaoAgente whether the agent should
        /// update. A result of -1 in data-center mode only logs the newer version and returns
        /// false; elsewhere the user's OK returns true and Cancel returns false. A result of 1
        /// returns true and records the current agent version, plus the service version when the
        /// connection is local or in data-center mode. Any other result shows or logs the text from
        /// retornaMensagemVersao and returns false.
        /// </summary>
        public bool verificaVersaoAgente()
        {
            bool pNovaVersaoHomologada = false;
            bool mAtualizarAgente = false;
            string mAgenteObsoleto = "";
            int resultadoVersao;
            string versaoMaisRecente;
            
            // The version check queries through this class's connection, so the connection must be
            // assigned before the call.
            controleVersao.iConexao = iConnection;

            resultadoVersao = controleVersao.realizaVerificacoesVersaoAgente(pNovaVersaoHomologada, out versaoMaisRecente);

            if ((resultadoVersao == 1) || (resultadoVersao == -1))
            {
                if (resultadoVersao == -1)
                {
                    if (ControleEventLog.ibDataCenter)
                    {
                        mAtualizarAgente = false;
                        String mensagemDesatualizado = "Para poder se comunicar com o Contábil, o Agente de Comunicação deve ser atualizado para a versão " + versaoMaisRecente;

                        ControleEventLog.of_incluir_logFisicoErro(mensagemDesatualizado, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                    }
                    else
                    {
                        if (MessageBox.Show("Para poder se comunicar com o Contábil, o Agente de Comunicação irá iniciar o download e a atualização da versão " + versaoMaisRecente + ", e após irá realizar a inicialização automática. Favor aguardar a atualização para que a comunicação com o Agente volte a ser realizada.", "Aviso", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        {
                            mAtualizarAgente = true;
                        }
                        else
                        {
                            mAtualizarAgente = false;
                        }
                    }
                }
                else
                {
                    mAtualizarAgente = true;
                }

                if (resultadoVersao == 1)
                {
                    controleVersao.atualizaVersaoAtualAgente();
                    if (!iConnection.ibConexaoRemota || Regedit.ibDataCenter)
                    {
                        controleVersao.atualizaVersaoAtualServico();
                    }
                }
            }
            else
            {
                mAgenteObsoleto = controleVersao.retornaMensagemVersao(resultadoVersao);

                if (ControleEventLog.ibDataCenter)
                {
                    ControleEventLog.of_incluir_logFisicoErro(mAgenteObsoleto, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                }
                else
                {
                    MessageBox.Show(mAgenteObsoleto, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                mAtualizarAgente = false;
            }

            return mAtualizarAgente;
        }

        /// <summary>
        /// Reports whether an audit run is in progress, from the first row of
        /// AUSITUACAO_INICIALIZACAO. It returns false when not connected, when the table is
        /// missing, when there are no rows or when SITUACAO is not 1. With SITUACAO at 1, it
        /// returns true if the stored connection id is -1 or if a connection with that number and
        /// user still exists; otherwise it resets SITUACAO to 0 and returns false.
        /// </summary>
        public bool isAuditoriaProcessando()
        {
            String query = "SELECT SITUACAO, USUARIO, CONNECTION_ID FROM BETHADBA.AUSITUACAO_INICIALIZACAO";
            Boolean bauditoriaLigada = false;

            try
            {
                if (this.AppData.BDisConnected && isExisteTabela("AUSITUACAO_INICIALIZACAO"))
                {
                    using (DataTable ads = iConnection.getDadosSelect(query, "Processamento da auditoria"))
                    {
                        if (ads.Rows.Count > 0)
                        {
                            bool processar = ads.Rows[0]["SITUACAO"].ToString().Equals("1");

                            if (processar)
                            {
                                string usuario = ads.Rows[0]["USUARIO"].ToString();
                                string connection_id = ads.Rows[0]["CONNECTION_ID"].ToString();

                                // Se o ID da conexão for -1, impede a chamada do sa_conn_list(), que ocorria com um numero inválido.
                                if (!connection_id.Trim().Equals("-1"))
                                {
                                    long idConexao = long.Parse(connection_id.Trim());
                                    // Single quotes in the user name are doubled so the literal
                                    // stays whole; the id is inserted as an already parsed number.
                                    using (DataTable adsConnInfo = iConnection.getDadosSelect("select Number as Number,connection_property('Userid', Number) as UserID from sa_conn_list() as conn where Number = " + idConexao + " and UserID = '" + usuario.Replace("'", "''") + "'", "sa_conn_list()"))
                                    {
                                        if (adsConnInfo.Rows.Count > 0)
                                        {
                                            bauditoriaLigada = true;
                                        }
                                        else
                                        {
                                            bauditoriaLigada = false;
                                        }
                                    }
                                }
                                else
                                {
                                    bauditoriaLigada = true;
                                }

                                // A flag whose connection is gone is reset so later checks read it
                                // as off; if that update fails, the result stays false.
                                if (!bauditoriaLigada)
                                {
                                    try
                                    {
                                        iConnection.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 0");
                                    }
                                    catch
                                    {
                                        bauditoriaLigada = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            bauditoriaLigada = false;
                        }
                    }
                }
            }
            catch
            {
                // Any error, including an id that cannot be parsed, makes the method report the
                // audit as running.
                bauditoriaLigada = true;
            }

            return bauditoriaLigada;
        }

        /// <summary>
        /// Asks the database function FG_EXISTETABELA whether the table exists, turning null into
        /// an empty name and doubling single quotes. Returns true only when the function yields 1,
        /// and false when not connected or when no row comes back. Query errors are not caught
        /// here.
        /// </summary>
        public bool isExisteTabela(String asTabela)
        {
            string select;
            bool temTabela = false;

            select = "SELECT DSDBA.FG_EXISTETABELA('" + (asTabela ?? "").Replace("'", "''") + "') AS EXISTE_TABELA FROM DSDBA.DUMMY";

            if (this.AppData.BDisConnected)
            {
                using (DataTable dt = iConnection.getDadosSelect(select, "Existe tabela"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        temTabela = dt.Rows[0]["EXISTE_TABELA"].ToString().Equals("1");
                    }
                }
            }

            return temTabela;
        }
    }
}
