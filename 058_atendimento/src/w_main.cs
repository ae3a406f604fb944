/*
 * Main settings window of a communication agent that runs from the tray or, with command-line
 * switches, unattended in datacenter mode. It loads connection, proxy, start-up type and eSocial
 * export settings from the registry and the database, saves them back, and starts or stops
 * transmission through either a Windows service (remote connection outside datacenter mode) or an
 * in-process controller. A background thread calls of_run_fromThread in a loop; that queues
 * of_Execute_VerifyService and of_Execute_DBService onto the UI thread, which refresh button
 * states, the errors tab and the per-group history tabs. of_Restart_Application is the shared path
 * after load, save and manual start: it connects, checks versions and blocks, may start
 * transmission, and arms ibDGVdata and ilCurrentCycle so the next poll builds the group tabs.
 * Closing normally hides the form to the tray; only of_finishApp or an operating-system shutdown
 * lets it really close.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using atendimento;
using System.Text;
using atendimento.Enums;
using Agente_comunicacao;
using System.Linq;
using atendimento.Solbenor;
using atendimento.Solbenor.Exceptions;
using System.ServiceProcess;
using atendimento.AtendimentoOnvio.Migracao;

namespace atendimento {
    public partial class w_main : Form {
        private const long NOROWS = 0;
        /// <summary>
        /// Poll counter for of_Execute_DBService. ilCurrentCycle starts equal to ilMaxCycle, so the
        /// first poll does the database work at once. After that it is reset to 0 and raised by one
        /// per poll, so the work runs on every sixth poll: at 5 it runs and resets, then polls at
        /// 0, 1, 2, 3 and 4 each add one, and the next poll at 5 runs again.
        /// </summary>
        private long ilMaxCycle = 5;
        private long ilCurrentCycle = 5;

        /// <summary>
        /// Row of dgvGroupsErrors remembered by dgvGroupsErrors_CellClick and reselected by
        /// of_reload_TabErrors after each rebind. It falls back to 0 when no cell is selected.
        /// </summary>
        private int ilCurrentRow;

        /// <summary>
        /// Keeps the loop in of_start_Thread running. It is cleared only on paths where the form
        /// really closes.
        /// </summary>
        private Boolean ibThreadIsActive = true;
        /// <summary>
        /// True once the group tabs exist, so of_Execute_DBService refreshes them instead of
        /// creating them. Every path that cleans the groups clears it, so they are built again.
        /// </summary>
        private Boolean ibVerifyDataBase = false;
        /// <summary>
        /// Set by of_finishApp, and by a failed ODBC lookup, before Close(). w_main_FormClosing
        /// then lets the form close instead of sending it to the tray.
        /// </summary>
        private Boolean ibCloseApplication = false;
        /// <summary>
        /// Set by a successful of_Restart_Application. It allows of_Execute_DBService to create the
        /// group tabs.
        /// </summary>
        private Boolean ibDGVdata = false;
        /// <summary>
        /// Unsaved-changes flag raised by the field handlers. It drives btnSave.Enabled on each
        /// poll and the save prompt on close, and it blocks a manual start.
        /// </summary>
        private Boolean ibHaveUpdates = false;
        /// <summary>
        /// Result of of_is_grouperror on the last poll. It decides whether the errors tab may be
        /// selected and whether its title is drawn red or silver.
        /// </summary>
        private Boolean ibHaveErrors = false;
        /// <summary>
        /// Checked together with ibHaveUpdates before a manual start.
        /// </summary>
        private Boolean ibNeedSave = false;
        /// <summary>
        /// Guards dataGridViewDefault_CellContentClick so another click cannot reopen the history
        /// dialog while it is shown.
        /// </summary>
        private Boolean ibWindowLogHasOpened = false;
        /// <summary>
        /// True when no connection was saved yet and one was preselected from the ini file. It
        /// keeps the first save from showing the connection-changed message.
        /// </summary>
        private Boolean ibWithoutConfiguration = false;
        /// <summary>
        /// Raised by any proxy field change. of_Save_Update shows the stop-and-start warning once
        /// and then clears it.
        /// </summary>
        private Boolean ibAlteracaoProxy = false;
        /// <summary>
        /// Set by the /autoupdate switch. It lets the first-load restart start transmission, and it
        /// exempts the run from the datacenter switch check. It is cleared after that start.
        /// </summary>
        private Boolean ibParametroAutoUpdate = false;
        /// <summary>
        /// Raised when the export folder or checkbox changes. of_Restart_Application then writes
        /// the settings to the database through gravarCaminhoXMLESocial.
        /// </summary>
        private Boolean ibAlteracaoESocial = false;
        //Faça seus códigos em português, mas não use acentos ou caracteres especiais

        private FormEventos log_view = new FormEventos();
        /// <summary>
        /// One modal dialog reused for every details click. Carregar refills it before each
        /// ShowDialog.
        /// </summary>
        private FormHistorico window_history = new FormHistorico();

        /// <summary>
        /// Source of the communication log table bound to dgvCommunication.
        /// </summary>
        private ControlLogView iControlLog = new ControlLogView();

        /// <summary>
        /// Shared application object taken from Service in the constructor. It holds the registry
        /// wrapper, the database connection, the SQL builder and the texts used throughout the
        /// form.
        /// </summary>
        private ControlApp AppDominio;
        /// <summary>
        /// Settings object filled by of_load_RegeditData. The field handlers edit it directly, and
        /// of_salvar_regedit writes its values out.
        /// </summary>
        private ApplicationDataDefault AppData;

        /// <summary>
        /// Polling thread that runs of_start_Thread. It is created in the constructor and started
        /// in w_main_Load.
        /// </summary>
        Thread iThread;

        /// <summary>
        /// Update worker started by iniciarThreadComplementar. pararThreadComplementar asks it to
        /// stop and waits until it is idle.
        /// </summary>
        UpdateWorker iThreadAtualizaAgente;
        /// <summary>
        /// Set by the /contabil switch. Like /autoupdate, it forces transmission to start on first
        /// load and exempts the run from the datacenter switch check.
        /// </summary>
        private Boolean ibAbertoPeloContabil = false;

        /// <summary>
        /// Writes unhandled exceptions and polling-loop failures to the system event log.
        /// </summary>
        GenericEventLog iEventLog = new GenericEventLog();

        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ShellExecuteA")]
        public static extern int ShellExecuteA(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirecotry, int nShowCmd);

        /// <summary>
        /// Wraps the Windows service used for a remote connection outside datacenter mode. It is
        /// verified on every poll and also performs the registry writes.
        /// </summary>
        private ControlServiceDominio Service = new ControlServiceDominio();

        /// <summary>
        /// In-process transmission controller, used whenever the Windows service path does not
        /// apply: a local connection or datacenter mode.
        /// </summary>
        ControleServico iControleTransmissao = new ControleServico();

        /// <summary>
        /// One ControlDVG per dynamic group tab. Its name, SQL and group id let of_Update_Groups
        /// reload each grid, and its name prevents duplicate tabs.
        /// </summary>
        List<ControlDVG> icDvg = new List<ControlDVG>();

        /// <summary>
        /// Cached environment situation. isAlterouAmbiente compares fresh database values against
        /// it and then updates it.
        /// </summary>
        DadosEscritorio.Situacao iSituacaoAmbiente = DadosEscritorio.Situacao.AmbienteAtendimento;

        /// <summary>
        /// Cached migration stage, read by isProcessandoRollback. It is "no migration registered"
        /// until the first database read.
        /// </summary>
        ControleEstagiosMigracao.Estagio iEstagio = ControleEstagiosMigracao.Estagio.SemMigracaoCadastrada;

        /// <summary>
        /// 17 is 0x11, the Windows query-end-session message sent before logoff or shutdown.
        /// WndProc sets ibSaindoSistemaOperacional from it, and w_main_FormClosing then takes the
        /// shutdown path without prompts or going to the tray.
        /// </summary>
        private static int WM_QUERYENDSESSION = 17;
        private static bool ibSaindoSistemaOperacional = false;

        /// <summary>
        /// Runs the MSXML 6 check before building any controls. An empty result means the library
        /// is present; "32" selects the 32-bit message and any other value the 64-bit one, and then
        /// the process exits. Any exception during construction also ends the process with code 0.
        /// With arguments, the tray icon is hidden and the switches are parsed; without them the
        /// icon is shown.
        /// </summary>
        public w_main(string[] args) {
            try {
                AppDominio = Service.iControlApp;

                // Registered before anything else can fail, so unhandled exceptions on any thread
                // reach of_log_ThreadException.
                AppDomain.CurrentDomain.UnhandledException += of_log_ThreadException;

                string lsRetorno = AppDominio.Regedit.of_verifyMSXML6Exists();
                if (lsRetorno == "") {
                    // The controls exist only from this call on, and every later member assumes it
                    // ran.
                    InitializeComponent();

                    //Desenhar TabControllers
                    tcControle.DrawMode = TabDrawMode.OwnerDrawFixed;
                    // Owner-draw mode makes the three tab controls raise DrawItem, which the three
                    // *_DrawItem handlers below paint.
                    TabControlHistory.DrawMode = TabDrawMode.OwnerDrawFixed;
                    tcCommunicationsErrors.DrawMode = TabDrawMode.OwnerDrawFixed;

                    // Only created here. w_main_Load starts it, so the form exists before the
                    // first poll marshals work onto it.
                    iThread = new Thread(of_start_Thread);
                    
                    of_load_language("portugues");

                    //Tratando argumentos passados
                    if(args.Length > 0) {
                        trayIcon.Visible = false;
                        // Lets the unattended run write to the system event log.
                        iEventLog.of_createEventSource(true);
                        parsearArgumentosInicializacao(args);
                    }else{
                        trayIcon.Visible = true;
                    }
                }else{
                    if(lsRetorno == "32") { 
                        MessageBox.Show(AppDominio.of_get_text("msgMSXML6"), AppDominio.of_get_text("msgTitleWarning"), MessageBoxButtons.OK);
                    }else{
                        MessageBox.Show(AppDominio.of_get_text("msgMSXML6_64bits"), AppDominio.of_get_text("msgTitleWarning"), MessageBoxButtons.OK);
                    }
                    Environment.Exit(0);
                }

            }catch{
                // Any construction error ends the process silently with exit code 0.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Only records the shutdown query. The message still goes to the base handler, so normal
        /// processing and FormClosing follow.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(m.Msg == WM_QUERYENDSESSION) {
                ibSaindoSistemaOperacional = true;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Handler for AppDomain.UnhandledException. It writes the full exception text to the event
        /// log and ignores ThreadAbortException. A failing log write is swallowed. Any other
        /// failure here shows a message box, except in datacenter mode.
        /// </summary>
        public void of_log_ThreadException(Object sender, UnhandledExceptionEventArgs args) {
            try{
                // A non-Exception object gives a null ex, and the inner catch swallows the
                // resulting error.
                if(!(args.ExceptionObject is ThreadAbortException)) {
                    Exception ex = args.ExceptionObject as Exception;
                    try {
                        iEventLog.of_write_log(ex.ToString());
                    }catch {
                    }
                }
            }catch(Exception ex) {
                if(!AppDominio.Regedit.ibDataCenter) {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Applies one switch. For /LOG, a non-empty value is appended to isCaminhoLog, so repeated
        /// calls build the path piece by piece. /CONEXAO also puts the connection name in front of
        /// the window title, while /CONTABIL sets the name without touching the title. Names that
        /// match no case have no effect.
        /// </summary>
        void parserArgumentosInicializacao(String asArgumento, String asValor) {
            switch(asArgumento.ToUpper()) {
                case "/DATACENTER":
                    AppDominio.Regedit.ibDataCenter = true;
                    trayIcon.Visible = false;
                    break;
                case "/LOG":
                    AppDominio.Regedit.ibLogFisico = true;
                    if(asValor != "") {
                        AppDominio.Regedit.isCaminhoLog += asValor;
                    }
                    break;
                case "/CONEXAO":
                    AppDominio.Regedit.isNomeConexao = asValor;
                    // For example, "/conexao=base" turns the title into "base - " followed by the
                    // existing title.
                    Text = asValor + " - " + Text;
                    break;
                case "/CONTABIL":
                    AppDominio.Regedit.isNomeConexao = asValor;
                    break;
                case "/INICIAR":
                    // Read later when deciding whether to start transmission.
                    AppDominio.Regedit.ibIniciarAutomaticamente = true;
                    break;
            }
        }

        /// <summary>
        /// Splits each argument on '=' and applies it. A token with no switch name is passed to the
        /// last switch seen, with a leading space, which rejoins a log path split at spaces:
        /// "/log=C:\Meus" then "Logs" appends "C:\Meus" and then " Logs" to isCaminhoLog. Switches
        /// without a value pass their own name as the value.
        /// </summary>
        void parsearArgumentosInicializacao(string[] args) {
            String[] lsArgumentoParser = null;
            string lsArgumento = "";
            bool lbDatacenter = false, lbLog = false, lbConexao = false;

            foreach(string ls in args) {
                // Without '=', the array has one element, so only switches read as index 0 are
                // valid without a value.
                lsArgumentoParser = ls.Split(new string[] { "=" }, StringSplitOptions.None);
                switch(lsArgumentoParser[0].ToUpper()) {
                    //Executa regras de /datacenter, /conexao, /log
                    case "/DATACENTER":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        parserArgumentosInicializacao(lsArgumento, lsArgumentoParser[0]);
                        lbDatacenter = true;
                        break;
                    case "/LOG":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        //0 = /Log
                        //1 = caminho
                        parserArgumentosInicializacao(lsArgumento, lsArgumentoParser[1]);
                        lbLog = true;
                        break;
                    case "/CONEXAO":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        parserArgumentosInicializacao(lsArgumento, lsArgumentoParser[1]);
                        lbConexao = true;
                        break;
                    case "/AUTOUPDATE":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        ibParametroAutoUpdate = true;
                        break;
                    case "/CONTABIL":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        parserArgumentosInicializacao(lsArgumento, lsArgumentoParser[1]);
                        ibAbertoPeloContabil = true;
                        break;
                    case "/INICIAR":
                        lsArgumento = lsArgumentoParser[0].ToUpper();
                        parserArgumentosInicializacao(lsArgumento, lsArgumentoParser[0]);
                        break;
                    default:
                        // lsArgumento still holds the previous switch. Before any switch it is
                        // empty, and the call matches no case.
                        parserArgumentosInicializacao(lsArgumento, " " + lsArgumentoParser[0]);
                        break;
                }
                // Echoes each switch name to the console for diagnosis.
                Console.WriteLine(lsArgumentoParser[0]);
            }
            // Unless the run came from /autoupdate or /contabil, /datacenter, /log and /conexao
            // must all be present. If any is missing, the message is shown and the process exits.
            if(ibParametroAutoUpdate == false && ibAbertoPeloContabil == false) { 
                if(lbDatacenter != true || lbLog != true || lbConexao != true) {
                    //Configuração Inválida
                    MessageBox.Show("Os parâmetros /log e /conexao devem ser informados em conjunto com o parâmetro /datacenter");
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Replaces the designer texts with the resource texts for asLanguageResourse. The first
        /// call's result is not used. Any exception stops the remaining assignments silently, and
        /// the designer texts stay for those controls.
        /// </summary>
        private void of_load_language(string asLanguageResourse) {
            try {
                // Called before the individual keys; its return value is discarded.
                AppDominio.of_get_text(asLanguageResourse);

                //TITLE
                Text = AppDominio.of_get_text("title");
                btnSave.Text = AppDominio.of_get_text("btnSave");

                //TRAY ICON
                trayIcon.Text = AppDominio.of_get_text("trayIcon");

                //FORM :)
                btnClose.Text = AppDominio.of_get_text("btnClose");
                btnFinish.Text = AppDominio.of_get_text("btnFinish");
                btnServiceStop.Text = AppDominio.of_get_text("btnServiceStop");
                btnServiceStart.Text = AppDominio.of_get_text("btnServiceStart");

                //TABS
                tabErrors.Text = AppDominio.of_get_text("tabErrors");
                tabGeneral.Text = AppDominio.of_get_text("tabGeneral");
                tabHistory.Text = AppDominio.of_get_text("tabHistory");
                tabStarting.Text = AppDominio.of_get_text("tabStarting");
                tabInternetConnection.Text = AppDominio.of_get_text("tabInternetConnection");

                lblConnectionName.Text = AppDominio.of_get_text("lblConnectionName");
                gbGeneralConnection.Text = AppDominio.of_get_text("gbGeneralConnection");
                rbTypeManual.Text = AppDominio.of_get_text("rbTypeManual");
                gbStartingType.Text = AppDominio.of_get_text("gbStartingType");
                rbTypeAutomatic.Text = AppDominio.of_get_text("rbTypeAutomatic");
                gbStartingStartStop.Text = AppDominio.of_get_text("gbStartingStartStop");

                lblProxyPass.Text = AppDominio.of_get_text("lblProxyPass");
                lblProxyPort.Text = AppDominio.of_get_text("lblProxyPort");
                lblProxyUser.Text = AppDominio.of_get_text("lblProxyUser");
                lblProxyAddress.Text = AppDominio.of_get_text("lblProxyAddress");
                cbProxyConfiguration.Text = AppDominio.of_get_text("cbProxyConfiguration");

                tbDynamic.Text = AppDominio.of_get_text("tbDynamic");

                tabCommunication.Text = AppDominio.of_get_text("tabCommunication");

                //Texts
                dataGridViewDefault.Columns[0].HeaderText = AppDominio.of_get_text("dgvField0");
                // Column indexes follow the designer order: tipo, quantidade_registros, Detalhes,
                // then the hidden Tabela column.
                dataGridViewDefault.Columns[1].HeaderText = AppDominio.of_get_text("dgvField1");
                dataGridViewDefault.Columns[2].HeaderText = AppDominio.of_get_text("dgvField2");

                tabItemsErros.Text = AppDominio.of_get_text("tabItemsErros");
                tabCommunicationsErros.Text = AppDominio.of_get_text("tabCommunicationsErros");

                dgvItems.Columns[0].HeaderText = AppDominio.of_get_text("dvgitemsType");
                dgvItems.Columns[1].HeaderText = AppDominio.of_get_text("dvgitemsCount");
                dgvItems.Columns[2].HeaderText = AppDominio.of_get_text("dvgitemsCount");

                // Only the visible group-description column gets a header; column 1 is the hidden
                // CODIGO column.
                dgvGroupsErrors.Columns[0].HeaderText = AppDominio.of_get_text("dgvGroupsErrors");
                
                dgvCommunication.Columns[0].HeaderText = AppDominio.of_get_text("dgvCommunicationField1");
                dgvCommunication.Columns[1].HeaderText = AppDominio.of_get_text("dgvCommunicationField2");

            }catch {
                
            }
        }

        /// <summary>
        /// Startup after the controls exist. Errors in the first block are swallowed, but polling
        /// still starts. Datacenter runs end up minimised.
        /// </summary>
        private void w_main_Load(object sender, EventArgs e) {
            try {
                cbProxyConfiguration.BackColor = BackColor;
                // Runs after of_load_language has set the title, so the version is appended to the
                // translated text.
                carregaTituloComVersaoAgente();

                //Controle de grupos remover grupos dentro do data center
                TabControlHistory.TabPages.Remove(tbDynamic);

                // tbDynamic was removed just before this line. Its grid remains the column and
                // style template for the dynamic tabs but is never shown. Only a successful
                // registry load leads to the first restart (start allowed, messages hidden, first
                // load) and to the update worker.
                if(of_load_RegeditData()) {
                    of_Restart_Application(true, true, true, false);
                    iniciarThreadComplementar();
                }
            }catch {
            }

            try {
                // Started even when the registry load failed, so button states keep being
                // refreshed.
                iThread.Start();
            }catch(Exception ex) {
                Console.WriteLine(ex.Message);
            }

            if(AppDominio.Regedit.ibDataCenter) {
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Body of the polling thread. After a 2 s start delay it calls of_run_fromThread until
        /// ibThreadIsActive is cleared, sleeping 1 s after a true result and 5 s after false. An
        /// exception ends the loop for good and is only logged.
        /// </summary>
        public void of_start_Thread() {
            int liWaitTime = 2000;
            Thread.Sleep(liWaitTime);
            try {
                while(ibThreadIsActive) {
                    if(of_run_fromThread()) {
                        // The sleep follows each queued call, so polls can overlap only if the UI
                        // thread falls behind on the BeginInvoke queue.
                        liWaitTime = 1000;
                    }else {
                        liWaitTime = 5000;
                    }
                    Thread.Sleep(liWaitTime);
                }
            } catch(Exception ex) {
                iEventLog.of_write_log("of_start_Thread: " + ex.Message);
            }
        }

        /// <summary>
        /// Moves the user to the general tab once the last poll found no group errors, because
        /// tcControle_Selecting would not let the errors tab be selected again.
        /// </summary>
        private void of_disable_ErrorsTab() {
            try {
                if(!ibHaveErrors && tcControle.SelectedTab == tabErrors) {
                    tcControle.SelectedTab = tabGeneral;
                }
            }catch {
            }
        }

        /// <summary>
        /// Only resets ibVerifyDataBase. The polling loop keeps running, and the next due database
        /// cycle recreates the group tabs when ibDGVdata is set.
        /// </summary>
        public void of_Stop_Thread() {
            ibVerifyDataBase = false;
        }

        /// <summary>
        /// Called from the polling thread. Off the UI thread, it queues the service check and,
        /// outside datacenter mode, the database work with BeginInvoke, and returns without
        /// waiting. Both checks therefore run on the UI thread, where they may touch controls.
        /// abServiceVerify is not read.
        /// </summary>
        private Boolean of_run_fromThread(Boolean abServiceVerify = false) {
            Boolean lbRetorno = true;
            MethodInvoker _MethodInvoker = null;
            try {
                if(InvokeRequired) {
                    try {
                        if(_MethodInvoker == null) {
                            //classe para substituir o passamento de método no Delphi
                            _MethodInvoker = delegate() {
                                of_Execute_VerifyService();
                                // Datacenter runs do the service check only and never build group
                                // tabs.
                                if(!AppDominio.Regedit.ibDataCenter) {
                                    of_Execute_DBService();
                                }
                            };
                        }
                        BeginInvoke(_MethodInvoker); //INVOQUE a execução do método!
                    } catch(Exception ex) {
                        Console.WriteLine("Invoke error: " + ex.Message);
                    }
                }
                else { 
                    of_Execute_VerifyService();
                    if(!AppDominio.Regedit.ibDataCenter) {
                        of_Execute_DBService();
                    }
                }  
            }
            catch(Exception ex) {
                // Errors are written to the file log; the result stays true.
                ControleEventLog.of_incluir_logFisicoErro("of_run_fromThread: " + ex.Message, (int)Enums.MsgType.Error, "Agente");
                lbRetorno = true;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Runs on the UI thread on every poll. The save button follows ibHaveUpdates. For a remote
        /// connection outside datacenter mode, the start and stop buttons follow the Windows
        /// service: both are disabled while it is starting, otherwise only the action that applies
        /// is enabled. Else they follow the in-process transmission. Finally, unless in datacenter
        /// mode or blocked, it refreshes ibHaveErrors and the errors tab, swallowing exceptions.
        /// </summary>
        private void of_Execute_VerifyService() {
            Boolean lbTransmissaoIniciar;
            Boolean lbTransmissaoInterromper;

            btnSave.Enabled = ibHaveUpdates;
            // Called before idServiceStarting and ibServiceStart are read below.
            Service.of_verify();

            // The same remote, non-datacenter test chooses the service path in of_ServiceStart and
            // of_Stop_Service, so the buttons match the path those buttons will use.
            if(AppDominio.iConnection.ibConexaoRemota && !AppDominio.Regedit.ibDataCenter) {
                if(AppDominio.idServiceStarting) {
                    btnServiceStart.Enabled = false;
                    btnServiceStop.Enabled = false;
                }else {
                    // Exactly one of the two buttons is enabled once the service has finished
                    // starting.
                    if(AppDominio.ibServiceStart) {                        
                        btnServiceStart.Enabled = false;
                        btnServiceStop.Enabled = true;
                    }else {
                        btnServiceStart.Enabled = true;
                        btnServiceStop.Enabled = false;
                    }
                }
            }else {
                lbTransmissaoIniciar = !iControleTransmissao.ibTransmissaoIniciada;
                lbTransmissaoInterromper = iControleTransmissao.ibTransmissaoIniciada;
                btnServiceStart.Enabled = lbTransmissaoIniciar;
                btnServiceStop.Enabled = lbTransmissaoInterromper;
            }

            try {
                if(!AppDominio.Regedit.ibDataCenter) { 
                    // isComunicacaoBancoBloqueada covers a connected update user, a running audit
                    // or an outdated database. In those cases no error queries run.
                    if(!isComunicacaoBancoBloqueada()) {
                        ibHaveErrors = of_is_grouperror();
                        of_disable_ErrorsTab();
                        if(ibHaveErrors) {
                            of_reload_TabErrors();
                        }
                    }
                }
            }catch {
            }
        }

        /// <summary>
        /// Database work for one poll, gated by the cycle counter. On a due cycle with a connected,
        /// unblocked database: if the groups exist, it refreshes the visible grid and the tab
        /// colours, then cleans the groups when isAlterouAmbiente says the environment change needs
        /// it; otherwise, once ibDGVdata is set, it creates the group tabs.
        /// </summary>
        private Boolean of_Execute_DBService() {
            Boolean lbRetorno = true;

            if(ilCurrentCycle >= ilMaxCycle) {
                ilCurrentCycle = 0;
                // The connection and block checks run only on due cycles, so a block lifting is
                // noticed within six polls.
                if(AppDominio.AppData.BDisConnected && !isComunicacaoBancoBloqueada()){  
                    if(ibVerifyDataBase) {
                        tcControle.Refresh();
                        // ibVerifyDataBase is already true here; the refresh result does not
                        // change it.
                        if(of_Update_Groups(true)) {
                            ibVerifyDataBase = true;
                        }

                        //Caso tenha alterado o ambiente, reiniciar os grupos
                        if(isAlterouAmbiente()) {
                            of_clean_groups();
                            // Forces of_create_groups on the next due cycle.
                            ibVerifyDataBase = false;
                        }

                    }else if(ibDGVdata) {
                        try {
                            // Set before creating, so a partial success still switches to refresh
                            // mode. It is reset if creation reports an ODBC failure.
                            ibVerifyDataBase = true; //Diz que criou os grupos e agora deve atualizar apenas eles!

                            // of_create_groups catches only OdbcException; other exceptions reach
                            // the catch below.
                            if(!of_create_groups()) {
                                ibVerifyDataBase = false;
                            }

                            tcControle.Refresh();
                        }catch {
                            // Any other exception stops creation attempts until a successful
                            // of_Restart_Application sets ibDGVdata again.
                            ibDGVdata = false;
                        }
                    }
                }
            }else {
                ilCurrentCycle++;
            }

            if(AppDominio.ibDBlostConnection) {
                // Checked on every poll, not only on due cycles, so a lost connection removes the
                // group tabs at once.
                of_clean_groups();
                ibVerifyDataBase = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Exits only when asked; a false or missing argument does nothing.
        /// </summary>
        private void of_Close_Application(Boolean abClose = false) {
            if(abClose) {
                Application.Exit();
            }
        }

        /// <summary>
        /// Real shutdown path. Datacenter mode asks nothing. Otherwise the confirmation text
        /// depends on the first check that is true: an auto-update download, then a data migration,
        /// then the generic question. On Yes, or always in datacenter mode, it stops the update
        /// worker and transmission and sets ibCloseApplication so w_main_FormClosing lets Close()
        /// through.
        /// </summary>
        private void of_finishApp() {
            Boolean lbFinishOk;
            if(AppDominio.Regedit.ibDataCenter) {
                // Blocks until the update worker is idle, before transmission is stopped.
                pararThreadComplementar();
                of_Stop_Service(false);
                ibCloseApplication = true;
                Close();
            }else {
                String lsVersaoDesejada = "";
                // The ref argument returns the desired version shown in the message.
                if(isAutoUpdateProcessando(ref lsVersaoDesejada)) {
                    lbFinishOk = MessageBox.Show(String.Format("O Agente de Comunicação está fazendo o download da versão {0} e após irá realizar a atualização automática. " +                                                          "Se você parar ou encerrar o agente de comunicação a atualização terá que ser feita manualmente. Deseja parar mesmo assim?", 
                                                                                  lsVersaoDesejada),
                                                "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? true : false;

                }else if(isEmMigracaoComDados()) {
                    lbFinishOk = MessageBox.Show("O processo de migração convertendo dados está em execução. Caso o Agente de Comunicação for parado ou encerrado este processo ficará em espera. Confirma?",
                                                            "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes ? true : false;
                }else {
                    lbFinishOk = MessageBox.Show(AppDominio.of_get_text("msgFinishApplication"), AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? true : false;
                }

                // Answering No leaves everything running and the window open.
                if(lbFinishOk) {
                    pararThreadComplementar();
                    of_Stop_Service(false);
                    ibCloseApplication = true;
                    Close();
                }
            }
        }

        private void btnFinish_Click(object sender, EventArgs e) {
            of_finishApp();
        }

        /// <summary>
        /// Close goes through w_main_FormClosing, which normally sends the window to the tray.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Asks whether to save pending changes. It returns None when there is nothing to save or
        /// in datacenter mode, No when the user declines, Yes after a successful save, and Cancel
        /// when the user cancels or of_Save_Update fails. abEnableCancel false removes the Cancel
        /// button. abIgnoreService is passed on so that saving leaves the Windows service alone.
        /// </summary>
        private DialogResult of_saveUpdatesAndClose(Boolean abEnableCancel = true, bool abIgnoreService = false){
            DialogResult liRetorno = DialogResult.None;
            if (ibHaveUpdates && !AppDominio.Regedit.ibDataCenter)
            {
                MessageBoxButtons message;
                if (abEnableCancel)
                {
                    message = MessageBoxButtons.YesNoCancel;
                }
                else
                {
                    message = MessageBoxButtons.YesNo;
                }
                // The button set decides which results are possible; without Cancel, only Yes and
                // No come back.
                liRetorno = MessageBox.Show(AppDominio.of_get_text("msgAskForSaveUpdates"), AppDominio.of_get_text("msgTitleAttention"), message);
                if (liRetorno == DialogResult.Yes)
                {
                    if (!of_Save_Update(true, abIgnoreService))
                    { //False in the error
                        liRetorno = DialogResult.Cancel;
                    }
                }
            }
            return liRetorno;
        }

        /// <summary>
        /// Three paths. Operating-system shutdown: the flag is cleared first, so each use of it
        /// below passes false, which means no cancel button, polling stops and the database is
        /// marked disconnected. Normal close without ibCloseApplication, outside datacenter mode:
        /// offer to save, then cancel the close and hide to the tray. Real close: a datacenter run
        /// without ibCloseApplication goes through of_finishApp; otherwise save without touching
        /// the service, stop polling and disconnect.
        /// </summary>
        private void w_main_FormClosing(object sender, FormClosingEventArgs e) {
            DialogResult liRetorno;
            DialogResult liRetornoDialog;
            // The static flag is set by WndProc when the session is ending.
            if(ibSaindoSistemaOperacional){ 
                ibSaindoSistemaOperacional = false;
                liRetorno = of_saveUpdatesAndClose(ibSaindoSistemaOperacional);
                ibThreadIsActive = ibSaindoSistemaOperacional;
                // Clearing the icon takes it out of the notification area before the process ends.
                trayIcon.Icon = null;
                AppDominio.AppData.BDisConnected = ibSaindoSistemaOperacional;
                AppDominio.AppData.ConnectionName = "";
                try {
                    AppDominio.iConnection.desconectar();
                } catch {
                    //Estava apresentando o erro de de loggoff quando o Windows estava sendo desligado
                    //Deixa o erro passar :) 
                }

            }else{ 
                // Both checks must pass for the tray path; a real close or a datacenter run falls
                // to the else branch.
                if(!ibCloseApplication && !AppDominio.Regedit.ibDataCenter) {
                    liRetorno = of_saveUpdatesAndClose();

                    // Cancel, from the user or from a failed save, keeps the window open.
                    if(liRetorno == DialogResult.Cancel) {                        
                        if(!AppDominio.Regedit.ibDataCenter) {
                            e.Cancel = true;
                        }
                        return;
                    }else if(AppDominio.iConnection.ibConexaoRemota && !AppDominio.ibServiceStart && !AppDominio.Regedit.ibDataCenter) { //Salvou ou Selecionou NÃO 
                        if(liRetorno == DialogResult.Yes || liRetorno == DialogResult.None) {
                            liRetornoDialog = MessageBox.Show(AppDominio.of_get_text("msgCloseToTray"), AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.YesNo);
                            // Yes hides the window to the tray; No cancels the close and leaves
                            // the window as it is.
                            if(liRetornoDialog == DialogResult.Yes) {
                                if(!AppDominio.Regedit.ibDataCenter) {
                                    e.Cancel = true;
                                    of_Close_ToTray();
                                }else {
                                    of_Stop_Service();
                                    ibThreadIsActive = false;
                                    trayIcon.Icon = null;
                                }
                            }else {
                                e.Cancel = true;
                            }
                            return;
                        }
                    }
                    // Every other case cancels the close and hides to the tray, so the process
                    // keeps running.
                    e.Cancel = true;
                    if(!AppDominio.Regedit.ibDataCenter) {
                        of_Close_ToTray();
                    }
                    return;

                }else {
                    // A datacenter close not started by of_finishApp is routed through it;
                    // of_finishApp sets ibCloseApplication and calls Close again.
                    if(AppDominio.Regedit.ibDataCenter && !ibCloseApplication) {
                        of_finishApp();
                        return;
                    }

                    liRetorno = of_saveUpdatesAndClose(false, true);

                    // Ends the polling loop after its current sleep.
                    ibThreadIsActive = false;
                    trayIcon.Icon = null;

                    try{
                        AppDominio.iConnection.desconectar();
                    }catch {
                        //Estava apresentando o erro de de loggoff quando o Windows estava sendo desligado
                        //Deixa o erro passar :) 
                    }
                }
            }
        }       

        /// <summary>
        /// Minimises the form, and outside datacenter mode hides it and shows a 5 s balloon tip.
        /// Errors are swallowed.
        /// </summary>
        private void of_Close_ToTray() {
            try {
                WindowState = FormWindowState.Minimized;
                if(!AppDominio.Regedit.ibDataCenter) {
                    Hide();
                    trayIcon.BalloonTipTitle = AppDominio.of_get_text("BalloonTipTitle");
                    trayIcon.BalloonTipText = AppDominio.of_get_text("BalloonTipText");
                    // 5000 is the balloon display time in milliseconds.
                    trayIcon.ShowBalloonTip(5000);
                }
            }catch {
            }
        }

        /// <summary>
        /// Brings the form back from the tray: activate, show, then restore the normal window
        /// state.
        /// </summary>
        private void trayIcon_DoubleClick(object sender, EventArgs e) {
            if(!this.Focused) {
                this.Activate();
            }
            Show();
            WindowState = FormWindowState.Normal;
        }

        private void btnSave_Click(object sender, EventArgs e) {
            of_Save_Update();
        }

        /// <summary>
        /// Validates and saves. It returns false without changes when no connection is selected, or
        /// when the export is ticked with a folder that does not exist. The connection counts as
        /// new when none was saved before, when the name differs from the registry, or when the
        /// name is the same but the database connection was lost. After the registry write it
        /// restarts without starting transmission.
        /// </summary>
        private Boolean of_Save_Update(Boolean abHideMessages = false, bool abIgnoreService = false) {
            Boolean lbRetorno = true;
            Boolean of_new_ODBC_Selected = false;
            String lsConnectionOld = "";

            ControlRegedit of_registry = new ControlRegedit();
            lsConnectionOld = of_registry.of_get_AgentRegistryfield("NomeConexao");

            // Convert.ToString turns a null selection into an empty string, which the next check
            // catches.
            String lsConexaoNova = Convert.ToString(cbConnectionName.SelectedItem);

            if(lsConexaoNova == "") {
                MessageBox.Show(AppDominio.of_get_text("msgNoODBClist"), AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.OK);
                return false;
            }

            // An unticked export skips the folder check, whatever the text holds.
            if(checkBox_esocial.Checked && !System.IO.Directory.Exists(textBox_esocial.Text)) {
                MessageBox.Show("É necessário informar uma pasta de destino válida.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBox_esocial.Focus();
                return false;
            }

            // The old name is read fresh from the registry, not from AppData, which the combo
            // handler has already changed.
            if(lsConnectionOld != "") {
                of_new_ODBC_Selected = (lsConexaoNova != lsConnectionOld);
                //Para não ter a pergunta na troca de produtos
                if(of_new_ODBC_Selected == false) {
                    // Same name but a lost connection still takes the reconnect path.
                    of_new_ODBC_Selected = AppDominio.ibDBlostConnection;
                }
            }else {
                of_new_ODBC_Selected = true;
            }

            // Shown before any reconnect, whichever connection was chosen.
            if(ibAlteracaoProxy) {
                ibAlteracaoProxy = false;
                MessageBox.Show("A configuração da internet foi alterada. É necessário parar e iniciar o Agente de Comunicação.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // A new connection cleans the groups, disconnects, resets both group flags and stops
            // transmission, unless abIgnoreService is set.
            if(of_new_ODBC_Selected) {
                of_clean_groups();
                try {
                    AppDominio.of_disconnect_database();
                }catch(Exception ex) {
                    Console.WriteLine("DataBase disconnect Error: " + ex.Message);
                }
                ibDGVdata = false;
                ibVerifyDataBase = false;
                try {
                    of_Stop_Service(abIgnoreService);
                }catch(Exception ex) {
                    Console.WriteLine("Service Stop Error:" + ex.Message);
                }
                // No message on the first configuration or when the caller hides messages.
                if(!abHideMessages && !ibWithoutConfiguration) {
                    MessageBox.Show(AppDominio.of_get_text("msgConnectionUpdate"), AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.OK);
                }
            }

            // A failed registry write returns false before any restart.
            if(!of_set_Regedit()) {
                return false;
            }
            // The restart result is not checked; lbRetorno reports only the validation and the
            // registry write.
            of_Restart_Application(false, abHideMessages);
            return lbRetorno;
        }

        /// <summary>
        /// Drops every dynamic group tab and its ControlDVG entry, leaving only tabCommunication,
        /// which is selected. of_create_groups rebuilds them once ibVerifyDataBase is false again.
        /// </summary>
        private void of_clean_groups() {
            try {
                //Limpa tabs criadas dinamicamente
                TabControlHistory.TabPages.Clear();
                TabControlHistory.TabPages.Add(tabCommunication);
                TabControlHistory.SelectedTab = tabCommunication;

                //Limpa tabs dinamicás da lista 
                icDvg.Clear();

            }catch {
                Console.WriteLine("erro limpando grupos");
            }
        }

        /// <summary>
        /// Shared (re)start. abStartService allows starting transmission, abHideMessageBox
        /// suppresses dialogs, abFirstLoad marks the start-up call (which may run with no saved
        /// connection name), and abReconnect is passed to of_connect_database. Steps: connect if
        /// needed, reject an outdated agent or database, refresh the support block flag and the
        /// environment cache, optionally start transmission, sync the eSocial settings, then arm
        /// ibDGVdata with ilCurrentCycle 5 so the next poll builds the group tabs at once.
        /// </summary>
        private Boolean of_Restart_Application(bool abStartService = false, bool abHideMessageBox = false, bool abFirstLoad = false, Boolean abReconnect = false) {
            Boolean lbRetorno = true;
            String lsMachineName = "";
            try {
                // Without a saved connection name, only the first-load call continues; other
                // callers get the configure-first message.
                if(AppData.ConnectionName != "" || abFirstLoad) {
                    if(!AppDominio.AppData.BDisConnected) {
                        try {
                            // An exception while connecting counts the same as a refused
                            // connection.
                            if (!AppDominio.of_connect_database(abReconnect))
                            {
                                lbRetorno = false;
                            }
                        } catch (Exception ex) {
                            Console.WriteLine(ex.Message);
                            lbRetorno = false;
                        }
                    }

                    //Conexão com o banco realizada com sucesso.
                    if(lbRetorno) {
                        String lsMsgErro = "";
                        // The agent version is checked before the database version, and the first
                        // failure supplies the message.
                        if(!AppDominio.of_verify_AppVersion()) {
                            lsMsgErro = AppDominio.of_get_text("msgVersionStart");
                            lbRetorno = false;

                        } else if (isVersaoBancoDesatualizada()) {
                            // Matches the -3 result of isVersaoBancoDesatualizada.
                            lsMsgErro = "O banco de dados da conexão selecionada está em uma versão anterior a versão exigida pelo Agente de Comunicação. É necessário que o banco de dados desta conexão seja atualizado para a versão atual.";
                            lbRetorno = false;
                        }
                        if (lbRetorno == false)
                        {
                            // Datacenter mode logs the reason to file and ends the process instead
                            // of showing it.
                            if (AppDominio.Regedit.ibDataCenter)
                            {
                                ControleEventLog.of_incluir_logFisicoErro(lsMsgErro, (int)Enums.MsgType.Error);
                                System.Environment.Exit(0);
                            }
                            else if (abHideMessageBox == false)
                            {
                                MessageBox.Show(lsMsgErro, AppDominio.of_get_text("msgTitleWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }

                    if (lbRetorno) {
                        // Runs only with a working connection, because both steps read the
                        // database.
                        verificaBloqueioComunicacaoSuporte();
                        carregarTipoAmbiente();
                    }

                    // Transmission is considered only when the caller allowed it and every check
                    // above passed.
                    if (abStartService)
                    {
                        if (lbRetorno)
                        {
                            //CLIENTSERVER:
                            try
                            {
                                // If another machine already runs the service, nothing starts here
                                // and lsMachineName is shown in the message.
                                if (!AppDominio.of_verify_ServiceIsConnectedFromAnotherMachine(ref lsMachineName))
                                {//CLIENTSERVER:
                                    try
                                    {
                                        if (abFirstLoad)
                                        { //Program Inicialization
                                            // On start-up, transmission starts only when automatic
                                            // start is saved as "1" or the run came from
                                            // /autoupdate or /contabil. For other callers it
                                            // always starts.
                                            if (AppData.AutomaticServiceStart == "1" || ibParametroAutoUpdate || ibAbertoPeloContabil)
                                            {
                                                of_ServiceStart();
                                                // Cleared so the /autoupdate override applies to one
                                                // start only.
                                                ibParametroAutoUpdate = false;
                                            }
                                        }
                                        else
                                        { //Database alteration by user
                                            of_ServiceStart();
                                        }

                                    }
                                    catch
                                    {

                                    }
                                }
                                else
                                { //CLIENTSERVER:
                                    if (!abHideMessageBox)
                                    {
                                        MessageBox.Show(string.Format(AppDominio.of_get_text("msgServiceRunningAnotherStation"), lsMachineName), AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.OK);
                                    }
                                    lbRetorno = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("of_restart_application: " + ex.Message);
                            }
                        }
                    }

                    if (!AppDominio.Regedit.ibDataCenter) {
                        // Pending export changes are written before the reload below, so the form
                        // shows what was stored.
                        if (ibAlteracaoESocial)
                        {
                            gravarCaminhoXMLESocial();
                        }
                        if (lbRetorno)
                        {
                            carregarDadosESocial();
                        }
                    } else {
                        // Datacenter mode hides every export control and clears the shared export
                        // path constant.
                        label_esocial.Visible = false;
                        groupBox_esocial.Visible = false;
                        checkBox_esocial.Checked = false;
                        checkBox_esocial.Visible = false;
                        textBox_esocial.Text = "";
                        textBox_esocial.BackColor = BackColor;
                        textBox_esocial.Enabled = false;
                        textBox_esocial.Visible = false;
                        button_esocial.Enabled = false;
                        button_esocial.Visible = false;
                        ESocialConstantes.CAMINHO_SALVAR_XML = "";
                    }

                    // Any failure above leaves ibDGVdata unchanged, so group tabs are built only
                    // after a successful restart.
                    if(lbRetorno) { 
                        ibDGVdata = true;
                        ilCurrentCycle = 5;
                    }

                }else{
                    lbRetorno = false;
                    MessageBox.Show("É necessário configurar o Agente para efetuar esta ação.");
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
                lbRetorno = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Reads the proxy settings stored in the database for the 'gerente' user under key
        /// internet_proxy, one row per section. Each known SECAO, lower-cased, fills one AppData
        /// field; unknown sections are ignored.
        /// </summary>
        private void carregarInformacoesProxy() {
            byte[] bytesProxy = Encoding.UTF8.GetBytes("<PROXY_KEY_PLACEHOLDER>");
            DataTable ldwDataWindow = null;
            String lsCommand = "";

            // Carrega os dados do proxy da configuração do gerente
            lsCommand += "SELECT SECAO, VALOR FROM BETHADBA.GEINICIAL AS GEINICIAL WHERE lower(CHAVE) = 'internet_proxy' AND lower(USUARIO) = 'gerente'";
            ldwDataWindow = AppDominio.iConnection.getDadosSelect(lsCommand, "dadosProxy");

            // Later rows with the same section overwrite earlier ones.
            foreach(DataRow drw in ldwDataWindow.Rows) {
                switch(drw["SECAO"].ToString().ToLower()) {
                    case "endereco":
                        AppData.ProxyAddress = drw["VALOR"].ToString();
                        break;
                    case "porta":
                        AppData.ProxyPort = drw["VALOR"].ToString();
                        break;
                    case "senha":
                        // The key bytes go into the static Criptografia.ibytes right before the
                        // decrypt call, since getSenhaLiberacao sets its own key bytes there.
                        Criptografia.ibytes = bytesProxy;
                        AppData.ProxyPass = Criptografia.descriptografar(drw["VALOR"].ToString());
                        break;
                    case "usaproxy":
                        // The value goes through an integer, so a stored 1 becomes "1", matching
                        // the "1"/"0" convention of ProxyActive.
                        AppData.ProxyActive = Convert.ToString(Convert.ToInt32(drw["VALOR"]));
                        break;
                    case "usuario":
                        AppData.ProxyUser = drw["VALOR"].ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the form state into AppData and writes it out. On a successful write the
        /// pending-change flags are cleared. Any exception returns false.
        /// </summary>
        private Boolean of_set_Regedit() {
            Boolean lbRetorno = true;
            Boolean lbRestart = false;
            string lsConnectionOld = "";

            try {
                // A ticked proxy is saved as "1" with the values already in AppData; the database
                // is not read.
                if(cbProxyConfiguration.Checked) {
                    AppData.ProxyActive = "1";
                }else {
                    AppData.ProxyActive = "0";
                    lsConnectionOld = AppDominio.Regedit.of_get_AgentRegistryfield("NomeConexao");
                    // With the proxy off and no connection in the registry yet, it first connects
                    // to the chosen database and loads the proxy settings from there.
                    if(lsConnectionOld == "") {
                        AppDominio.Regedit.ConnectionName = cbConnectionName.Text;                        
                        // Reconecta com o banco de dados para pegar as informações do proxy que ainda não estão gravadas no regedit.
                        lbRestart = of_Restart_Application(false, true, true, true);
                        // If the database has the proxy on, the checkbox and fields are filled.
                        // AppData already holds those values, so the change handlers see no
                        // difference and raise no flags.
                        if(lbRestart) { 
                            carregarInformacoesProxy();
                            if(AppData.ProxyActive == "1") {
                                cbProxyConfiguration.Checked = true;
                                txtProxyAddress.Text = AppData.ProxyAddress;
                                txtProxyPass.Text = AppData.ProxyPass;
                                txtProxyPort.Text = AppData.ProxyPort;
                                txtProxyUser.Text = AppData.ProxyUser;
                            }
                        }
                    }
                }

                // Stored as "1" or "0", the values read back by of_load_RegeditData.
                if(rbTypeAutomatic.Checked) {
                    AppData.AutomaticServiceStart = "1";
                }else {
                    AppData.AutomaticServiceStart = "0";
                }

                // ibHaveUpdates stays set when the write fails, so the save prompt reappears on
                // close.
                lbRetorno = of_salvar_regedit();

                if(lbRetorno) {
                    ibHaveUpdates = false;
                    btnSave.Enabled = false;
                    ibWithoutConfiguration = false;
                }
                AppDominio.DataBaseReconnectCount = 1;

            } catch {
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Builds one string of space-separated name="value" pairs, e.g. ` NomeConexao="base"
        /// InicioAutomatico="1" ProxyAtivo="0" ...`, and passes it to
        /// Service.executarAgenteRegedit, whose result it returns. Besides the settings, it sends
        /// this executable's path and the current user's SID.
        /// </summary>
        private Boolean of_salvar_regedit() {
            Boolean lbRetorno = false;
            string lsNomeConexao = AppData.ConnectionName;
            string lsInicioAutomatico = AppData.AutomaticServiceStart;
            string lsProxyAtivo = AppData.ProxyActive;
            string lsEnderecoProxy = AppData.ProxyAddress;
            string lsPortaProxy = AppData.ProxyPort;
            string lsUsuarioProxy = AppData.ProxyUser;
            string lsSenhaProxy = AppData.ProxyPass;
            string lsCaminhoAgente = Application.ExecutablePath;
            StringBuilder lsRegedit = new StringBuilder();

            lsRegedit.Append(" NomeConexao=\"" + lsNomeConexao + "\"");
            lsRegedit.Append(" InicioAutomatico=\"" + lsInicioAutomatico + "\"");
            lsRegedit.Append(" ProxyAtivo=\"" + lsProxyAtivo + "\"");
            lsRegedit.Append(" EnderecoProxy=\"" + lsEnderecoProxy + "\"");
            lsRegedit.Append(" PortaProxy=\"" + lsPortaProxy + "\"");
            lsRegedit.Append(" UserProxy=\"" + lsUsuarioProxy + "\"");
            lsRegedit.Append(" SenhaProxy=\"" + lsSenhaProxy + "\"");
            lsRegedit.Append(" CaminhoAgente=\"" + lsCaminhoAgente + "\"");
            lsRegedit.Append(" SID=\"" + ControlSID.GetSid() + "\"");
            lsRegedit.Append(" Eventos=\"GRAVAREVENTOS\"");
            // Values are inserted as they are, between double quotes.
            lbRetorno = Service.executarAgenteRegedit(lsRegedit.ToString(), false);

            return lbRetorno;
        }

        /// <summary>
        /// Chooses the same path as of_ServiceStart. The Windows service handles a remote
        /// connection outside datacenter mode and is skipped when abIgnoreService is set; otherwise
        /// the in-process transmission is stopped.
        /// </summary>
        private void of_Stop_Service(bool abIgnoreService = false) {
            if(AppDominio.iConnection.ibConexaoRemota && !AppDominio.Regedit.ibDataCenter) {
                if(!abIgnoreService) {
                    Service.of_stopService();
                }
            }else {
                interromperTransmissao();
            }
        }

        /// <summary>
        /// Starts only if isPermiteIniciar passes, which may show its own warnings. Exceptions go
        /// to the console.
        /// </summary>
        private void of_ServiceStart() {
            try {
                if(isPermiteIniciar()) {
                    if(AppDominio.iConnection.ibConexaoRemota && !AppDominio.Regedit.ibDataCenter) {
                        Service.of_startService(true);
                    }else{
                        iniciarTransmissao();
                    }
                }
            }catch(Exception ex) {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Starts the in-process transmission once; a call while it is running does nothing. An
        /// Error result shows a message outside datacenter mode. An AppAbort result in datacenter
        /// mode logs the problem and exits the process. Other results do nothing here.
        /// </summary>
        void iniciarTransmissao() {
            AppDominio.of_verificarConexoesUsuario();
            if(!iControleTransmissao.ibTransmissaoIniciada){
                // Multi-user mode is set each time before starting.
                iControleTransmissao.ibMonoUsuario = false;//CLIENTSERVER:
                InitializationReturn iliRetorno = iControleTransmissao.iniciarProcesso();

                switch(iliRetorno) {
                    case InitializationReturn.Error:
                        if(!AppDominio.Regedit.ibDataCenter) {
                            MessageBox.Show("Erro ao iniciar a transmissão. Verifique a aba Histórico\\Comunicação para mais detalhes.", "Erro");
                        }
                        break;
                    case InitializationReturn.AppAbort:
                        if(AppDominio.Regedit.ibDataCenter) {
                            ControleEventLog.of_incluir_logFisicoErro("Problema ao iniciar as threads, Agente de Comunicação será encerrado.", (int)Enums.MsgType.Error);
                            Environment.Exit(0);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Stops only when started, so repeated calls do nothing after the first.
        /// </summary>
        void interromperTransmissao() {
            if(iControleTransmissao.ibTransmissaoIniciada) {
                iControleTransmissao.interromperProcesso();//CLIENTSERVER:
            }
        }

        /// <summary>
        /// Loads the saved settings into the form. Outside datacenter mode it first fills the
        /// connection list from the ODBC sources: a null list closes the form after a message, and
        /// an empty list leaves the result false. It then loads AppData and fills the proxy, start
        /// type and connection controls.
        /// </summary>
        private Boolean of_load_RegeditData() {
            Boolean lbRetorno = true;
            string lsAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if(!AppDominio.Regedit.ibDataCenter) {
                //Carregando conexões disponiveis
                String[] lsLista = AppDominio.Regedit.of_get_ListODBC();

                // An empty list leaves the result false and the combo unchanged, but loading
                // continues.
                if(lsLista != null) {
                    lbRetorno = false;
                    if(lsLista.Length > 0) {
                        cbConnectionName.Items.Clear();
                        lbRetorno = true;

                        foreach(string lsTitulo in lsLista) {
                            cbConnectionName.Items.Add(lsTitulo);
                        }
                    }
                } else {
                    if(AppDominio.Regedit.ibDataCenter) {
                        ControleEventLog.of_incluir_logFisicoErro(AppDominio.of_get_text("msgNoODBClist"), (int)Enums.MsgType.Error);
                        Environment.Exit(0);
                    }else {
                        MessageBox.Show(AppDominio.of_get_text("msgNoODBClist"), AppDominio.of_get_text("msgTitleAviso"), MessageBoxButtons.OK);
                    }
                    ibCloseApplication = true;
                    Close();
                    lbRetorno = false;
                }
            }
            
            //Carregando regedit
            try {                
                // AppData must be set before the controls below change, because their change
                // handlers compare against it.
                AppData = AppDominio.of_get_ApplicationData();

                // The controls are filled only when of_load_Data succeeds.
                if(AppDominio.of_load_Data()) {
                    //PROXY
                    txtProxyAddress.Text = AppData.ProxyAddress;
                    txtProxyPort.Text = AppData.ProxyPort;
                    txtProxyUser.Text = AppData.ProxyUser;
                    txtProxyPass.Text = AppData.ProxyPass;

                    // Any value other than "1", including empty, leaves the proxy unticked.
                    if(AppData.ProxyActive == "1") {
                        cbProxyConfiguration.Checked = true;
                    }else {
                        cbProxyConfiguration.Checked = false;
                    }

                    //SERVICE
                    if(AppData.AutomaticServiceStart == "1" || AppData.AutomaticServiceStart == "") {
                        rbTypeAutomatic.Checked = true;
                    }else {
                        rbTypeManual.Checked = true;
                    }                    

                    //ODBC SELECT
                    of_change_ProxyCheckBox();
                    try { 
                        // With no saved connection, it tries to preselect one from an ini file in
                        // the roaming application-data folder and marks the configuration as
                        // unsaved.
                        if(AppData.ConnectionName != "") {
                            if(AppDominio.Regedit.ibDataCenter) {
                                // Datacenter mode skipped the ODBC list, so the saved name is
                                // added to make it selectable.
                                cbConnectionName.Items.Add(AppData.ConnectionName);
                            }
                           cbConnectionName.SelectedItem = AppData.ConnectionName;
                        }else {
                            //Carregar o nome do banco de dados a patir do Garrovio Contábil
                            try {
                                // A missing file or key is swallowed by the catch below; the
                                // unsaved flags are set either way.
                                IniFile ini = new IniFile(lsAppDataPath + "\\Garrovio\\contabil.ini");
                                String lsConexaoContabil = ini.GetValue("Banco", "conectar");

                                String[] lsLista = AppDominio.Regedit.of_get_ListODBC();

                                if(lsLista != null) {
                                    lbRetorno = false;
                                    if(lsLista.Length > 0) {
                                        lbRetorno = true;
                                        foreach(string lsTitulo in lsLista) {
                                            // List names are upper-cased before comparing, so the
                                            // ini value must already be upper case to match.
                                            if(lsTitulo.ToUpper() == lsConexaoContabil) {
                                                cbConnectionName.SelectedItem = lsTitulo;
                                            }
                                        }
                                    }
                                }
                                cbConnectionName.SelectedItem = lsConexaoContabil;
                            } catch {

                            }
                            // Both flags force a save before starting and keep the first save
                            // quiet about the connection change.
                            ibHaveUpdates = true;
                            ibWithoutConfiguration = true;
                        }
                    }catch {
                    }
                }
            } catch(Exception ex) {                
                Console.WriteLine("of_loadFromRegedit: " + ex.Message);
            }
            return lbRetorno;
        }

        /// <summary>
        /// The proxy fields are editable only while the proxy checkbox is ticked.
        /// </summary>
        private void of_change_ProxyCheckBox() {
            if(cbProxyConfiguration.Checked) {
                txtProxyAddress.Enabled = true;
                txtProxyPort.Enabled = true;
                txtProxyUser.Enabled = true;
                txtProxyPass.Enabled = true;
            }else {
                txtProxyAddress.Enabled = false;
                txtProxyPort.Enabled = false;
                txtProxyUser.Enabled = false;
                txtProxyPass.Enabled = false;
            }
        }

        // Tab General
        private void cbProxyConfiguration_CheckStateChanged(object sender, EventArgs e) {
            of_change_ProxyCheckBox();
        }
        
        /// <summary>
        /// Only a real change marks the form dirty and stores the name in AppData. Changing the
        /// connection also unticks the eSocial export; that handler clears the path, and the
        /// settings are reloaded from the database on the next restart.
        /// </summary>
        private void cbConnectionName_SelectedIndexChanged(object sender, EventArgs e) {
            String lsOrigenValue = AppData.ConnectionName;
            String lsNewValue = cbConnectionName.SelectedItem.ToString();
            // Loading the saved name raises this event with an equal value, so the load itself
            // marks nothing.
            if(lsOrigenValue != lsNewValue) {
                checkBox_esocial.Checked = false;
                ibHaveUpdates = true;
                btnSave.Enabled = true;
                AppData.ConnectionName = lsNewValue;
            }
        }

        // Tab General -> Configuração proxy
        // -> Endereço 
        private void txtProxyAddress_TextChanged(object sender, EventArgs e) {
            // Each proxy handler compares with AppData, so loading the same value from code raises
            // no flags. A real change marks the form unsaved and the proxy as changed, and stores
            // the value at once.
            String lsOrigenValue = AppData.ProxyAddress;
            String lsNewValue = txtProxyAddress.Text;
            if(lsOrigenValue != lsNewValue) {
                ibHaveUpdates = true;
                ibAlteracaoProxy = true;
                AppData.ProxyAddress = txtProxyAddress.Text;
            }
        }

        // -> Porta
        private void txtProxyPort_TextChanged(object sender, EventArgs e) {
            String lsOrigenValue = AppData.ProxyPort;
            String lsNewValue = txtProxyPort.Text;
            if(lsOrigenValue != lsNewValue) {
                ibHaveUpdates = true;
                ibAlteracaoProxy = true;
                AppData.ProxyPort = txtProxyPort.Text;
            }
        }

        // -> Usuário
        private void txtProxyUser_TextChanged(object sender, EventArgs e) {
            String lsOrigenValue = AppData.ProxyUser;
            String lsNewValue = txtProxyUser.Text;
            if(lsOrigenValue != lsNewValue) {
                ibHaveUpdates = true;
                ibAlteracaoProxy = true;
                AppData.ProxyUser = txtProxyUser.Text;
            }
        }

        // -> Senha
        private void txtProxyPass_TextChanged(object sender, EventArgs e) {
            String lsOrigenValue = AppData.ProxyPass;
            String lsNewValue = txtProxyPass.Text;
            if(lsOrigenValue != lsNewValue) {
                ibHaveUpdates = true;
                ibAlteracaoProxy = true;
                AppData.ProxyPass = txtProxyPass.Text;
            }
        }

        // Proxy Config.
        private void cbProxyConfiguration_CheckedChanged(object sender, EventArgs e) {
            // Maps the checkbox to "1" or "0" and raises flags only on a change.
            String lsOrigenValue = AppData.ProxyActive;
            String lsValue;
            if(cbProxyConfiguration.Checked) {
                lsValue = "1";
            }else {
                lsValue = "0";
            }
            if(lsOrigenValue != lsValue) {
                ibAlteracaoProxy = true;
                ibHaveUpdates = true;
                AppData.ProxyActive = lsValue;
            }
        }

        // Tab Starting -> Type
        // -> rbTypeAutomatic
        private void rbTypeAutomatic_CheckedChanged(object sender, EventArgs e) {
            // Both radio buttons end here, and the stored value follows rbTypeAutomatic alone. A
            // switch fires twice, but only the first call sees a difference.
            String lsOrigenValue = AppData.AutomaticServiceStart;
            String lsValue;
            if(rbTypeAutomatic.Checked) {
                lsValue = "1";
            }else {
                lsValue = "0";
            }
            if(lsOrigenValue != lsValue) {
                ibHaveUpdates = true;
                AppData.AutomaticServiceStart = lsValue;
            }
        }
        
        // -> rbTypeManual
        private void rbTypeManual_CheckedChanged(object sender, EventArgs e) {
            rbTypeAutomatic_CheckedChanged(sender, e);
        }

        // Criação dos grupos de comunicação, uma TAB para cada grupo
        private Boolean of_create_groups() {
            Boolean lbRetorno = true;
            DestinationType lbTipoDestino;
            String lsSQL, lsNameDVG, lsTitle;
            ExecutionGroup liGroupID;
            ExecutionGroupStatus lsStatus;
            BindingSource dw_verificar_grupos = new BindingSource();
            try {
                // Reads every group row and creates one tab per row, named tbDin plus the code;
                // e.g. code 12 gives tab tbDin12 with grid dgrid_tbDin12. Existing names are
                // skipped by of_create_DataGridViewOnTabPage. Only OdbcException is caught, and it
                // returns false.
                lsSQL = AppDominio.AppSQL.of_get_Groups();
                dw_verificar_grupos.DataSource = AppDominio.iConnection.getDadosSelect(lsSQL, "criar_grupos");
                foreach(DataRowView dw_rcg_drw in dw_verificar_grupos){
                    // The tab name built here is the key of_Update_Groups later compares with
                    // TabControlHistory.SelectedTab.Name.
                    lsNameDVG = String.Format("tbDin{0}", dw_rcg_drw["codigo"].ToString());
                    lsTitle = dw_rcg_drw["descricao_grupo"].ToString();
                    liGroupID = (ExecutionGroup)Convert.ToInt64(dw_rcg_drw["codigo"]);
                    lsStatus = (ExecutionGroupStatus)(Convert.ToInt64(dw_rcg_drw["status"].ToString()));
                    lbTipoDestino = (DestinationType)(Convert.ToInt16(dw_rcg_drw["tipo_destino"]));
                    of_create_DataGridViewOnTabPage(lsNameDVG, lsTitle, liGroupID, lsStatus, lbTipoDestino);
                }
                // Moves tabCommunication after the new group tabs and leaves the first tab
                // selected.
                TabControlHistory.SelectedIndex = 1;
                TabControlHistory.TabPages.Remove(tabCommunication);
                TabControlHistory.TabPages.Add(tabCommunication);
                TabControlHistory.SelectedIndex = 0;
            } catch (OdbcException ex) {
                Console.WriteLine("of_create_groups:" + ex.Message);
                AppDominio.of_verify_exception(ex);
                lbRetorno = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// True when the group-error query returns at least one row while connected. ODBC errors go
        /// to of_verify_exception and give false; other errors are swallowed.
        /// </summary>
        private Boolean of_is_grouperror() {
            String lsSQL;
            Boolean lbRetorno = false;

            try {
                BindingSource dsThreadsLog = new BindingSource();
                if(AppData.BDisConnected) {
                    try {
                        lsSQL = AppDominio.AppSQL.of_get_HaveErrorOnGroup(ExecutionGroupStatus.WithError);
                        dsThreadsLog.DataSource = AppDominio.iConnection.getDadosSelect(lsSQL, "threads_log");

                        //Verifica se existe algum grupo de comunicação com erro
                        if(dsThreadsLog.Count >= 1) {
                            lbRetorno = true;
                        }
                    }catch(OdbcException ex) {
                        Console.WriteLine("of_is_grouperror:" + ex.Message + " = " + ex.InnerException);
                        AppDominio.of_verify_exception(ex);
                        lbRetorno = false;
                    }
                }
                dsThreadsLog.Dispose();
            } catch {
            }
            return lbRetorno;
        }

        /// <summary>
        /// Adds a tab with a grid for one group, unless a grid named dgrid_ plus asName is already
        /// listed. Columns are cloned from the designer template, so names, bindings and the
        /// Detalhes button column match. The data query may fail silently, which leaves an empty
        /// grid.
        /// </summary>
        private Boolean of_create_DataGridViewOnTabPage(string asName, string asTitle, ExecutionGroup alGroupCode, ExecutionGroupStatus alStatus, DestinationType aiTipoDestino) {
            Boolean lbRetorno = true;
            String lsSQL, lsStyle = "black";
            ExecutionGroupStatus liStatus = alStatus;
            try{
                TabPage ltbDyn = new TabPage();
                BindingSource dw_grid = new BindingSource();
                DataGridView newDGV = new DataGridView();

                // The duplicate check uses the grid name, so calling again for an existing group
                // adds nothing.
                if((icDvg.FindAll(x => x.name == ("dgrid_" + asName))).Count == 0) { 
                    newDGV.Name = "dgrid_" + asName;

                    //Criando as colunas
                    for (int li_count = 0; li_count < dataGridViewDefault.Columns.Count; li_count++)
                    {
                        newDGV.Columns.Add(dataGridViewDefault.Columns[li_count].Clone() as DataGridViewColumn);  
                    }
                    
                    lsSQL = AppDominio.AppSQL.of_get_GroupData(alGroupCode, aiTipoDestino);

                    try {
                        // Bound to the query result; the cloned columns pick fields by
                        // DataPropertyName.
                        newDGV.DataSource = AppDominio.iConnection.getDadosSelect(lsSQL, "threads_log");
                    }catch {

                    }

                    //Propriedades do grid
                    newDGV.Dock = DockStyle.Fill;
                    newDGV.DefaultCellStyle = dataGridViewDefault.DefaultCellStyle;
                    newDGV.SelectionMode = dataGridViewDefault.SelectionMode;
                    newDGV.RowHeadersVisible = dataGridViewDefault.RowHeadersVisible;
                    newDGV.AllowUserToAddRows = dataGridViewDefault.AllowUserToAddRows;
                    newDGV.AllowUserToDeleteRows = dataGridViewDefault.AllowUserToDeleteRows;
                    newDGV.AllowUserToResizeColumns = dataGridViewDefault.AllowUserToResizeColumns;
                    newDGV.AllowUserToResizeRows = dataGridViewDefault.AllowUserToResizeRows;
                    newDGV.RowTemplate = dataGridViewDefault.RowTemplate;
                    // The template handler is reused, so the details button works in every dynamic
                    // grid.
                    newDGV.CellClick += dataGridViewDefault_CellContentClick;
                    newDGV.ReadOnly = true;
                    newDGV.BackgroundColor = Color.White;

                    ltbDyn.Name = asName;
                    ltbDyn.Text = asTitle;
                    ltbDyn.Controls.Add(newDGV);
                    // A group whose status is an error starts with colour red; of_Update_Groups
                    // recomputes the colour later.
                    if(liStatus.Equals(ExecutionGroupStatus.WithError)) {
                        lsStyle = "red";
                    } 

                    // The SQL is kept so later reloads run the same query without rebuilding it.
                    if((icDvg.FindAll(x => x.name == newDGV.Name)).Count == 0){
                        ControlDVG iControlDVG = new ControlDVG();
                        iControlDVG.dgvObject = newDGV;
                        iControlDVG.name = newDGV.Name;
                        iControlDVG.sql = lsSQL;
                        iControlDVG.color = lsStyle;
                        iControlDVG.groupid = alGroupCode;
                        iControlDVG.tabname = asName;

                        icDvg.Add(iControlDVG);
                    }

                    TabControlHistory.TabPages.Add(ltbDyn);
                }
            } catch (OdbcException ex) {
                Console.WriteLine("of_create_DataGridViewOnTabPage:" + ex.Message);
                AppDominio.of_verify_exception(ex);
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Refreshes each listed group. With abRefresh false, every grid is reloaded and restyled.
        /// With abRefresh true, only the grid on screen is reloaded, when both the history tab and
        /// that group's tab are selected, and its scroll position and current row are restored. An
        /// ODBC error for one group is reported and the loop goes on.
        /// </summary>
        private Boolean of_Update_Groups(Boolean abRefresh = false) { 
            Boolean lbRetorno = true;
            //Retorna os grupos na situação "comunicando"
            String lsSQLStatus;
            
            BindingSource dw_rcg_verificar_grupos = new BindingSource();
            try {
                DataGridView ldwDataView;
                int rowIndex = 0;
                int rowscrollIndex = 0;

                foreach(ControlDVG gr in icDvg){
                    // Busca o status de acordo com o agrupamento de comunicação
                    lsSQLStatus = AppDominio.AppSQL.of_get_GroupStatus(gr.groupid);
                    dw_rcg_verificar_grupos.DataSource = AppDominio.iConnection.getDadosSelect(lsSQLStatus, "verificar_grupos");

                    // The tab colour comes from the status rows, and the last row wins.
                    foreach(DataRowView dw_rcg_drw in dw_rcg_verificar_grupos){
                        if (Convert.ToInt32(dw_rcg_drw["SITUACAO"].ToString()) == (int)ExecutionGroupStatus.WithError) {
                            gr.color = "red";
                        }else {
                            gr.color = "black";
                        }
                    }
                    
                    try {
                        if(!abRefresh) {
                            gr.dgvObject.DataSource = AppDominio.iConnection.getDadosSelect(gr.sql, "threads_log");
                            gr.dgvObject.Dock = DockStyle.Fill;
                            gr.dgvObject.DefaultCellStyle = dataGridViewDefault.DefaultCellStyle;
                            gr.dgvObject.SelectionMode = dataGridViewDefault.SelectionMode;
                            gr.dgvObject.RowHeadersVisible = dataGridViewDefault.RowHeadersVisible;
                            gr.dgvObject.AllowUserToAddRows = dataGridViewDefault.AllowUserToAddRows;
                            gr.dgvObject.AllowUserToDeleteRows = dataGridViewDefault.AllowUserToDeleteRows;
                            gr.dgvObject.AllowUserToResizeColumns = dataGridViewDefault.AllowUserToResizeColumns;
                            gr.dgvObject.AllowUserToResizeRows = dataGridViewDefault.AllowUserToResizeRows;
                            gr.dgvObject.RowTemplate = dataGridViewDefault.RowTemplate;
                            gr.dgvObject.BackgroundColor = Color.White;
                            gr.dgvObject.CellClick += dataGridViewDefault_CellContentClick;
                        }else {
                            try {
                                // Only the grid on screen is queried, which keeps each poll to one
                                // data query.
                                if(TabControlHistory.SelectedTab.Name == gr.tabname && tcControle.SelectedTab == tabHistory) {
                                    if(gr.dgvObject.Rows.Count > 0) {
                                        rowscrollIndex = gr.dgvObject.FirstDisplayedScrollingRowIndex;
                                        rowIndex = gr.dgvObject.CurrentRow.Index;
                                    }
                                    gr.dgvObject.DataSource = AppDominio.iConnection.getDadosSelect(gr.sql, "threads_log");
                                    // Restores only when the old row is above 0 and still exists.
                                    // Row 7 after a reload to 12 rows is restored; row 0, or row
                                    // 15 after a reload to 12, is not.
                                    if(rowIndex > 0 && rowIndex < gr.dgvObject.Rows.Count) { 
                                        gr.dgvObject.FirstDisplayedScrollingRowIndex = rowscrollIndex;
                                        gr.dgvObject.CurrentCell = gr.dgvObject.Rows[rowIndex].Cells[0];
                                    }
                                }
                            }catch {
                            }
                        }
                    }catch(OdbcException ex) {
                        Console.WriteLine("of_update_groups:" + ex.Message);
                        AppDominio.of_verify_exception(ex);
                    }
                }
                TabControlHistory.Refresh();
            } catch (OdbcException ex) {
                Console.WriteLine("of_verify_AppVersion:" + ex.Message);
                ControleEventLog.of_incluir_logFisicoErro("of_Update_Groups[ODBC - Mensagem]: " + ex.Message, (int)Enums.MsgType.Error, "Agente");
                ControleEventLog.of_incluir_logFisicoErro("of_Update_Groups[ODBC - StackTrace]: " + ex.StackTrace, (int)Enums.MsgType.Error, "Agente");

                AppDominio.of_verify_exception(ex);
                lbRetorno = false;
            } catch(Exception ex) {
                ControleEventLog.of_incluir_logFisicoErro("of_Update_Groups[GEN - Mensagem]: " + ex.Message, (int)Enums.MsgType.Error, "Agente");
                ControleEventLog.of_incluir_logFisicoErro("of_Update_Groups[GEN - StackTrace]: " + ex.StackTrace, (int)Enums.MsgType.Error, "Agente");
            }
            return lbRetorno;
        }

        //Tab-geral -> Inicio/Parar Serviço 
        private void btnServiceStart_Click(object sender, EventArgs e) {
            // A manual start requires saved settings. It restarts with start allowed, messages
            // shown and a reconnect.
            if(ibNeedSave == false && ibHaveUpdates == false) {
                of_Restart_Application(true, false, false, true);
            } else {
                MessageBox.Show("É necessário salvar as alterações para iniciar a transmissão.", AppDominio.of_get_text("msgTitleAttention"), MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Asks for confirmation when an auto-update download, a data migration or a migration
        /// rollback is running, checked in that order. Otherwise it stops directly.
        /// </summary>
        private void btnServiceStop_Click(object sender, EventArgs e) {
            string lsVersaoDesejada = "";
            bool lbSomenteParar = true;
            if(isAutoUpdateProcessando(ref lsVersaoDesejada)) {
                lbSomenteParar = MessageBox.Show(String.Format("O Agente de Comunicação está fazendo o download da versão {0} e após irá realizar a atualização automática. " + 
                                                               "Se você parar ou encerrar o agente de comunicação a atualização terá que ser feita manualmente. Deseja parar mesmo assim?",
                                                                lsVersaoDesejada),
                                            "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? true : false;
            }else if(isEmMigracaoComDados()){
                lbSomenteParar = MessageBox.Show("O processo de migração convertendo dados está em execução. Caso o Agente de Comunicação for parado ou encerrado este processo ficará em espera. Confirma?",
                                                        "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes ? true : false;
            }else if(isProcessandoRollback()) {
                lbSomenteParar = MessageBox.Show("O processo de rollback da migração convertendo dados está em execução. Caso o Agente de Comunicação for parado ou encerrado este processo ficará em espera. Confirma?", 
                                                       "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes ? true : false; 
            }

            if(lbSomenteParar) {
                of_Stop_Service();
            }
        }

        // Selecionando do GRID comunicações
        private void dataGridViewDefault_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            // Shared by the template grid and every dynamic grid. Only clicks in column 2, the
            // Detalhes button, open the history dialog. Exceptions are swallowed.
            DataGridView dgv = (DataGridView)sender;
            Int64 rowIDindex = 0;
            String lTipo;

            try {
                //verifica qual coluna o usuário selecionou o LinkButton, caso ele tenha clico na detail chamar a Windowlist
                if(dgv.CurrentCell.ColumnIndex.Equals(2) && ibWindowLogHasOpened == false && dgv.CurrentCell != null && dgv.CurrentCell.Value != null) {
                    // Hidden column 3 is bound to CODIGO; that code and the connection are what
                    // the dialog loads.
                    rowIDindex = Convert.ToInt64(dgv.CurrentRow.Cells[3].Value);
                    // The dialog title adds the text of the selected history tab, which is the
                    // group's description.
                    lTipo = TabControlHistory.TabPages[TabControlHistory.SelectedIndex].Text;
                    ibWindowLogHasOpened = true;

                    window_history.Carregar(rowIDindex, AppDominio.iConnection);
                    window_history.Text = AppDominio.of_get_text("w_history_Title") + " " + lTipo;
                    window_history.ShowDialog();
                    ibWindowLogHasOpened = false;
                }
            }catch {
            }
        }

        /// <summary>
        /// Refuses the errors tab while no group has errors. Entering the history tab refreshes the
        /// log grid. Entering the errors tab reloads and resets the error view when connected.
        /// </summary>
        private void tcControle_Selecting(object sender, TabControlCancelEventArgs e) {
            // A cancelled selection still runs the checks below.
            if(e.TabPage == tabErrors && ibHaveErrors == false) {
                e.Cancel = true;
            }
            if(e.TabPage == tabHistory) {
                of_update_log_table();
            }
            if(e.TabPage == tabErrors) {
                try {
                    if(AppData.BDisConnected) {
                        of_reload_TabErrors();
                        of_reset_TabErrors();
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Desenha o título das TabControllers e pintar a cor caso exista erro no agrupamento
        /// </summary>
        private void tcControle_DrawItem(Object sender, DrawItemEventArgs e) {
            // Draws the titles of tcControle 3 pixels below the tab top: 4 pixels in for the first
            // tab and 3 for the selected one. When the first tab is selected, 3 wins.
            Int64 liOffSet = 0;
            Font lfTabFont;
            Brush lbBrush = new SolidBrush(Color.Black);
            StringFormat lfStringFormat = new StringFormat();
            Rectangle lrTabRectangle = e.Bounds;            
            lfStringFormat.Alignment = StringAlignment.Center;
            lfTabFont = e.Font;

            String lsTabName = tcControle.TabPages[e.Index].Text;
            TabControl lptControl = (TabControl)sender;

            if(e.Index == 0) {
                liOffSet = 4;
            }
            if(e.Index == tcControle.SelectedIndex) {
                liOffSet = 3;
            }

            PointF lpfPoint = new PointF(lrTabRectangle.X + liOffSet, lrTabRectangle.Y + 3);

            //desenha aba erro em vermelho
            if(e.Index == 4) {
                // Index 4 is the errors tab, the fifth page added in the designer; it is drawn red
                // or silver.
                lbBrush = of_get_disableTabErrors();
            }
            e.Graphics.DrawString(lsTabName, lfTabFont, lbBrush, lpfPoint);
        }

        /// <summary>
        /// Desenha a cor da aba de erros
        /// </summary>
        private Brush of_get_disableTabErrors() {
            // Silver when the last poll found no errors, red otherwise.
            Brush lbBrush = new SolidBrush(Color.Silver);
            if(ibHaveErrors) {
                lbBrush = new SolidBrush(Color.Red);
            }
            return lbBrush;
        }

        /// <summary>
        /// Limpa a aba de erros
        /// </summary>
        private void of_reset_TabErrors() {
            // Shows the message sub-tab, clears the text and loads the selected error group.
            try {
                tcCommunicationsErrors.SelectedIndex = 0;
                txtCommunicationError.Text = "";
                of_select_errorGroup();
            }catch(Exception ex) {
                Console.WriteLine("of_reset_TabErrors: " + ex.Message);
            }
        }

        /// <summary>
        /// Carrega a aba de erros
        /// </summary>
        private void tabErrors_Enter(object sender, EventArgs e) {
            try { 
                if(AppData.BDisConnected) {
                    of_reset_TabErrors();
                }
            }catch {

            }
        }

        /// <summary>
        /// Wraps the log table in a new DataView each time, so the grid shows rows added since the
        /// last view.
        /// </summary>
        private void of_update_log_table() {
            try {
                DataView dwLogTable = new DataView(iControlLog.of_get_Table());
                dgvCommunication.DataSource = dwLogTable;
            }catch {
            }
        }

        private void tabCommunication_Enter(object sender, EventArgs e) {
            of_update_log_table();
        }

        /// <summary>
        /// Rebinds the error group list, then reselects ilCurrentRow using column 1, the hidden
        /// CODIGO column.
        /// </summary>
        private void of_reload_TabErrors() {
            string lsSQL = AppDominio.AppSQL.of_get_HaveErrorOnGroup(ExecutionGroupStatus.WithError);
            try {
                dgvGroupsErrors.DataSource = AppDominio.iConnection.getDadosSelect(lsSQL, "GroupErrorList");
            } catch (OdbcException ex) {
                Console.WriteLine("of_reload_TabErrors[1]:" + ex.Message);
                AppDominio.of_verify_exception(ex);
            }

            try {
                // Only an OdbcException is caught here; other errors go to the caller.
                dgvGroupsErrors.CurrentCell = dgvGroupsErrors.Rows[ilCurrentRow].Cells[1];
            }catch(OdbcException ex) {
                AppDominio.of_verify_exception(ex);
                try {
                    dgvGroupsErrors.Rows[ilCurrentRow].Selected = true;
                } catch {
                    Console.WriteLine("Erro");
                }
            }
        }

        /// <summary>
        /// Remembers the clicked row for later reloads and loads its details.
        /// </summary>
        private void dgvGroupsErrors_CellClick(object sender, DataGridViewCellEventArgs e) {
            try {
                ilCurrentRow = dgvGroupsErrors.SelectedCells[0].RowIndex;
            }catch {
                ilCurrentRow = 0;
            }
            try{
                of_select_errorGroup();
            }catch(Exception ex) {
                Console.WriteLine("dgvGroupsErrors_CellClick: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the value of the second selected cell and loads that group's details. With no
        /// selection, the indexer throws to the caller.
        /// </summary>
        private void of_select_errorGroup() {
            string lsNome = "";
            lsNome = dgvGroupsErrors.SelectedCells[1].Value.ToString();
            of_load_errorGroup(lsNome);
        }

        /// <summary>
        /// Loads the details of one error group; an empty name does nothing. The first status row
        /// gives the group code and destination type, which build the error and item queries. Focus
        /// returns to the group list.
        /// </summary>
        private void of_load_errorGroup(string asGroupName = "") {
            if(asGroupName != "") { 
                tcCommunicationsErrors.SelectedTab = tabCommunicationsErros;//Default
                DestinationType liTipoDestino;
                String lsSQL = AppDominio.AppSQL.of_get_GroupStatusList(asGroupName);

                try {
                    String lsSQLErrorItems;
                    String lsSQLError;

                    //Retorna a lista de empresas filtrando os xml nos grupos retornados
                    DataTable dwThreadsLogResultContent = AppDominio.iConnection.getDadosSelect(lsSQL, "GroupErrorList");

                    // With no status row, the text and item grid keep their previous content.
                    if(dwThreadsLogResultContent.Rows.Count >= 1) {
                        try {
                            ExecutionGroup liGroupCode = (ExecutionGroup)(Convert.ToInt64(dwThreadsLogResultContent.Rows[0]["CODIGO"]));
                            liTipoDestino = (DestinationType)(Convert.ToInt16(dwThreadsLogResultContent.Rows[0]["TIPO_DESTINO"]));
                            lsSQLErrorItems = AppDominio.AppSQL.of_get_ComunicationItemsErrors(liGroupCode, liTipoDestino);
                            lsSQLError = AppDominio.AppSQL.of_get_ComunicationError(liGroupCode, liTipoDestino);

                            DataTable ldwDataWindowErrors = AppDominio.iConnection.getDadosSelect(lsSQLError, "GroupErrorText");
                            try {
                                // Only the first error row is shown. A missing row throws and
                                // blanks the view through of_clean_errorGroup.
                                String lsCodigoEmpresa = ldwDataWindowErrors.Rows[0]["CODI_EMP"].ToString();
                                String lsTipoErro = ldwDataWindowErrors.Rows[0]["DESCRICAO_TABELA"].ToString();
                                String lsMensagemErro = ldwDataWindowErrors.Rows[0]["MENSAGEM"].ToString();
                                txtCommunicationError.Text = "Código da Empresa: " + lsCodigoEmpresa + "\n" +
                                                             "Tipo: " + lsTipoErro + "\n" +
                                                             "Erro: " + lsMensagemErro;
                            }catch{
                                of_clean_errorGroup();
                            }

                            // The item list loads even when the error text was blanked.
                            DataTable ldwDataWindowEitems = AppDominio.iConnection.getDadosSelect(lsSQLErrorItems, "GroupErrorItems");
                            dgvItems.DataSource = ldwDataWindowEitems;

                        }catch(OdbcException ex) {
                            Console.WriteLine("of_load_errorGroup[1]:" + ex.Message);
                            AppDominio.of_verify_exception(ex);
                            of_clean_errorGroup();
                        }
                    }
                }catch(OdbcException ex){
                    Console.WriteLine("of_load_errorGroup[2]:" + ex.Message);
                    AppDominio.of_verify_exception(ex);
                }
                dgvGroupsErrors.Focus();
            }
        }

        /// <summary>
        /// Blanks the error text and rebinds the item grid with a query for ExecutionGroup.None and
        /// destination type 0, so no real group's items appear.
        /// </summary>
        private void of_clean_errorGroup() {
            try {
                ExecutionGroup liGroupCode = ExecutionGroup.None; // Um tipo de categoria qualquer que não existe
                txtCommunicationError.Text = "Código da Empresa: \n" +
                                             "Tipo: \n" +
                                             "Erro:";
                DestinationType liTipoDestino = (DestinationType)0;    
                String lsSQL = AppDominio.AppSQL.of_get_ComunicationItemsErrors(liGroupCode, liTipoDestino);
                DataTable ldwDataWindow = AppDominio.iConnection.getDadosSelect(lsSQL, "GroupErrorItems");
                dgvItems.DataSource = ldwDataWindow;
            }catch {
            }
        }

        /// <summary>
        /// Focuses the first control on the selected history tab; errors are ignored.
        /// </summary>
        private void TabControlHistory_SelectedIndexChanged(object sender, EventArgs e) {
            TabPage tabpage = TabControlHistory.SelectedTab;
            try { 
                tabpage.Controls[0].Focus();
            } catch {
            }
        }

        /// <summary>
        /// Always opens on the first history tab. The focus attempt on its second control is
        /// ignored if there is none.
        /// </summary>
        private void tabHistory_Enter(object sender, EventArgs e) {
            TabControlHistory.SelectedIndex = 0;
            TabPage tabpage = TabControlHistory.SelectedTab;
            try {
                tabpage.Controls[1].Focus();
            } catch {
            }
        }
        
        /// <summary>
        /// Desenha as tabs no Grid de histórico
        /// </summary>
        void TabControlHistory_DrawItem(Object sender, DrawItemEventArgs e) {
            // Same layout as tcControle_DrawItem, always in black.
            Int64 liOffSet = 0;
            Font lfTabFont;
            Brush lbBrush = new SolidBrush(Color.Black);
            StringFormat lfStringFormat = new StringFormat();
            Rectangle lrTabRectangle = e.Bounds;            
            lfStringFormat.Alignment = StringAlignment.Center;
            lfTabFont = e.Font;

            String lsTabName = TabControlHistory.TabPages[e.Index].Text;

            if(e.Index == 0) {
                liOffSet = 4;
            }
            if(e.Index == TabControlHistory.SelectedIndex) {
                liOffSet = 3;
            }

            PointF lpfPoint = new PointF(lrTabRectangle.X + liOffSet, lrTabRectangle.Y + 3);
            e.Graphics.DrawString(lsTabName, lfTabFont, lbBrush, lpfPoint);
        }

        /// <summary>
        /// Same layout again for the error sub-tabs, always in black.
        /// </summary>
        void tcCommunicationsErrors_DrawItem(Object sender, DrawItemEventArgs e) {
            Int64 liOffSet = 0;
            Font lfTabFont;
            Brush lbBrush = new SolidBrush(Color.Black);
            StringFormat lfStringFormat = new StringFormat();
            Rectangle lrTabRectangle = e.Bounds;
            lfStringFormat.Alignment = StringAlignment.Center;
            lfTabFont = e.Font;

            String lsTabName = tcCommunicationsErrors.TabPages[e.Index].Text;

            if(e.Index == 0) {
                liOffSet = 4;
            }
            if(e.Index == tcCommunicationsErrors.SelectedIndex) {
                liOffSet = 3;
            }

            PointF lpfPoint = new PointF(lrTabRectangle.X + liOffSet, lrTabRectangle.Y + 3);
            e.Graphics.DrawString(lsTabName, lfTabFont, lbBrush, lpfPoint);
        }

        /// <summary>
        /// True when connected and a database user named _userupdate is logged in. That user blocks
        /// database work and starting.
        /// </summary>
        private Boolean isUserUpdateConectado() {
            Boolean lbRetorno = false;
            if(AppData.BDisConnected) {
                lbRetorno = AppDominio.iConnection.verificaUsuarioConectado("_userupdate");
            }
            return lbRetorno;
        }
       
        /// <summary>
        /// Adds the version to the title. verificaBaixouVersaoNova compares and writes the same
        /// version literal, so the two must change together.
        /// </summary>
        private void carregaTituloComVersaoAgente() {
            Text += " - Versão 9.21";
        }

        /// <summary>
        /// Starts the update worker on its own named thread, except when ControleEventLog reports
        /// datacenter mode.
        /// </summary>
        void iniciarThreadComplementar() {
            if(!ControleEventLog.ibDataCenter) {
                iThreadAtualizaAgente = new UpdateWorker();
                Thread lThreadAtualizaAgente = new Thread(iThreadAtualizaAgente.Run);
                lThreadAtualizaAgente.Name = "Thread Atualiza Agente";
                lThreadAtualizaAgente.Start();
            }
        }

        /// <summary>
        /// Asks the worker to stop, then waits for it.
        /// </summary>
        void pararThreadComplementar() {
            if(iThreadAtualizaAgente != null) {
                iThreadAtualizaAgente.StopRequested = true;
            }

            /*
             * Adicionando uma trava enquanto a Thread Atualiza Agente não finalizar as suas execuções quando o Agente informar ser para parar os serviços
             */
            aguardarThreadsComplementares();
        }

        /// <summary>
        /// Blocks the calling thread, checking IsBusy every 2 s, until the worker is idle. There is
        /// no time limit.
        /// </summary>
        public void aguardarThreadsComplementares() {
            if(iThreadAtualizaAgente != null) {
                while(true) {
                    if(!iThreadAtualizaAgente.IsBusy) {
                        break;
                    }
                    Thread.Sleep(2000);
                }
            }
        }

        /// <summary>
        /// Clears the downloaded-update marker once this build is at or past the desired version:
        /// when EXISTE_VERSAO_NOVA_BAIXADA is 1, VERSAO_DESEJADA is set to this version and the
        /// marker to 0. Any error, such as no row with CODIGO 1, is logged and returns false.
        /// </summary>
        public Boolean verificaBaixouVersaoNova() {
            Boolean lbRetorno = false;
            String lsSqlVersao = "";
            DataTable ldtDataSet;
            Boolean lbExisteVersaoNovaBaixada, lbVersaoDesejadaMaiorQueAtual = false, lbAlterarFlag = false;
            String lsVersaoDesejada, lsUpdateFlag;

            lsSqlVersao = "SELECT EXISTE_VERSAO_NOVA_BAIXADA, VERSAO_DESEJADA FROM BETHADBA.GEVERSAO_AGENTE WHERE CODIGO = 1";
            try{
                AppDominio.of_load_Data();

                ldtDataSet = AppDominio.iConnection.getDadosSelect(lsSqlVersao, "ExisteVersaoNova");

                // Only the value 1 counts here; isAutoUpdateProcessando also accepts 2.
                lbExisteVersaoNovaBaixada = int.Parse(ldtDataSet.Rows[0]["EXISTE_VERSAO_NOVA_BAIXADA"].ToString()) == 1;

                if(lbExisteVersaoNovaBaixada) {
                    lsVersaoDesejada = ldtDataSet.Rows[0]["VERSAO_DESEJADA"].ToString();
                    // The result is true when "9.21" is at or after the desired version. For
                    // example, a desired "9.21" gives 0 (true), and a desired "9.30" or "10.0" gives
                    // a negative value (false). The comparison is on the numeric parts; a value that
                    // is not a version is compared as text.
                    lbVersaoDesejadaMaiorQueAtual = ControleVersao.comparaVersao("9.21", lsVersaoDesejada) >= 0;
                }

                // Both must hold; a desired version newer than this build leaves the row
                // unchanged.
                lbAlterarFlag = lbExisteVersaoNovaBaixada && lbVersaoDesejadaMaiorQueAtual;

                if(lbAlterarFlag) {
                    lsUpdateFlag = "UPDATE BETHADBA.GEVERSAO_AGENTE SET VERSAO_DESEJADA = '9.21', " +
                                                                        "EXISTE_VERSAO_NOVA_BAIXADA = 0 " +
                                                                  "WHERE CODIGO = 1";
                    AppDominio.iConnection.executaSQL(lsUpdateFlag);
                }
                lbRetorno = true;

            }catch(Exception ex) { 
                lbRetorno = false;
                ControleEventLog.of_incluir_log("Problema ao verificar se baixou nova versão do Agente de Comunicação: " + ex.Message + ex.StackTrace + ex.Source, "Erro");
            }
            
            return lbRetorno;
        }

        /// <summary>
        /// Blocks communication only when the support registry key exists under the current user
        /// and the decrypted release password is non-empty and does not start with '5'. A password
        /// starting with '5', or an empty one, leaves communication unblocked. The result is always
        /// written through setComunicacaoBloqueadaSuporte.
        /// </summary>
        public void verificaBloqueioComunicacaoSuporte() {
            string lsSenhaLiberacao;
            bool lbPossuiChaveSuporte;
            bool lbComunicacaoBloqueada = false;

            Microsoft.Win32.RegistryKey rkHKCU = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey rkSuporte = rkHKCU.OpenSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\Suporte");

            lbPossuiChaveSuporte = rkSuporte != null;
            if (lbPossuiChaveSuporte) {
                lsSenhaLiberacao = getSenhaLiberacao();
                // The empty check comes first, so Substring never runs on an empty string.
                if (!string.IsNullOrEmpty(lsSenhaLiberacao) && !lsSenhaLiberacao.Substring(0, 1).Equals("5")) {
                    lbComunicacaoBloqueada = true;
                }
            }
            setComunicacaoBloqueadaSuporte(lbComunicacaoBloqueada);            
        }

        /// <summary>
        /// Reads the first SENHA row and decrypts it after setting the static key bytes. An empty
        /// table gives an empty string.
        /// </summary>
        private string getSenhaLiberacao() {
            string lsSenhaLiberacao;
            byte[] lbytes = Encoding.UTF8.GetBytes("<LIBERACAO_KEY_PLACEHOLDER>");
            using (DataTable dtbSenhaLiberacao = AppDominio.iConnection.getDadosSelect("SELECT SENHA FROM BETHADBA.SYSLIBERACAO2", "SenhaLiberacao"))
            {
                if (dtbSenhaLiberacao.Rows.Count > 0)
                {
                    lsSenhaLiberacao = dtbSenhaLiberacao.Rows[0]["SENHA"].ToString();
                    Criptografia.ibytes = lbytes;
                    lsSenhaLiberacao = Criptografia.descriptografar(lsSenhaLiberacao);
                }
                else {
                    lsSenhaLiberacao = "";
                }
            }
            return lsSenhaLiberacao;
        }

        /// <summary>
        /// Writes 'S' or 'N' to the modo_suporte/bloquear_comunicacao_agente row: it updates the
        /// first existing row or adds a new one, then sends the DataSet back with the same SELECT.
        /// The DataSet is disposed even when the update fails.
        /// </summary>
        public void setComunicacaoBloqueadaSuporte(bool abBloquearComunicacao) {
            string lsInsertOrUpdateFlag;
            string lsSql = "SELECT CHAVE, SECAO, VALOR " +
                                   "FROM BETHADBA.GEINICIAL " +
                                  "WHERE LOWER(CHAVE) = 'modo_suporte' " +
                                    "AND LOWER(SECAO) = 'bloquear_comunicacao_agente'";
            DataSet lds = AppDominio.iConnection.getDataSetSelect(lsSql, "BloqueioComunicacao");
            try {
                lsInsertOrUpdateFlag = abBloquearComunicacao ? "S" : "N";
                // An existing row keeps its key and section; only VALOR changes.
                if (lds.Tables["BloqueioComunicacao"].Rows.Count > 0)
                {
                    lds.Tables["BloqueioComunicacao"].Rows[0]["VALOR"] = lsInsertOrUpdateFlag;
                }
                else
                {
                    // The new row is the only one in the empty table, so Rows[0] refers to it.
                    lds.Tables["BloqueioComunicacao"].Rows.Add(lds.Tables["BloqueioComunicacao"].NewRow());
                    lds.Tables["BloqueioComunicacao"].Rows[0]["CHAVE"] = "modo_suporte";
                    lds.Tables["BloqueioComunicacao"].Rows[0]["SECAO"] = "bloquear_comunicacao_agente";
                    lds.Tables["BloqueioComunicacao"].Rows[0]["VALOR"] = lsInsertOrUpdateFlag;
                }
                AppDominio.iConnection.updateDataSet(lds, "BloqueioComunicacao", lsSql);
            }
            finally {
                if (lds != null) {
                    lds.Dispose();
                }
            }
        }

        /// <summary>
        /// Only OK in the folder dialog changes the path and marks it for saving.
        /// </summary>
        private void button_esocial_Click(object sender, EventArgs e) {
            DialogResult result = folderBrowserDialog_esocial.ShowDialog();
            if (result == DialogResult.OK){
                string lsExportarXMLFolderPath = folderBrowserDialog_esocial.SelectedPath;
                textBox_esocial.Text = lsExportarXMLFolderPath;
                ibHaveUpdates = true;
                ibAlteracaoESocial = true;
            }
        }

        /// <summary>
        /// Typing counts as a change only while the export is ticked, so clearing the text on
        /// untick raises nothing from here.
        /// </summary>
        private void textBox_esocial_TextChanged(object sender, EventArgs e) {
            if (checkBox_esocial.Checked) {
                ibHaveUpdates = true;
                ibAlteracaoESocial = true;
            }
        }

        /// <summary>
        /// Writes the export flag and folder to the configuration table, outside datacenter mode
        /// only. The flag becomes 1 or 0 by replacing the bool's text. Single quotes in the folder
        /// are doubled, so C:\XML's becomes C:\XML''s. The statement has no WHERE, so every row is
        /// updated. ibAlteracaoESocial is cleared only on success, so a failed write is retried on
        /// the next restart.
        /// </summary>
        void gravarCaminhoXMLESocial() {
            if(!AppDominio.Regedit.ibDataCenter) {
                string lsUpdate =  "UPDATE BETHADBA.FOESOCIAL_CONFIGURACAO_AGENTE "+
                                    "SET EXPORTAR_XML = " + checkBox_esocial.Checked.ToString().Replace("True", "1").Replace("False", "0") + ", " +
                                        "CAMINHO_XML = '" + textBox_esocial.Text.Replace("'", "''") + "'";
                try {
                    AppDominio.iConnection.executaSQL(lsUpdate);
                    ibAlteracaoESocial = false;
                }catch (Exception ex){
                        MessageBox.Show( "Erro ao gravar o diretório para salvar os XMLs do eSocial: " + ex.Message , "Erro");
                }
            }
        }

        /// <summary>
        /// Loads the export settings from the first row into the form and into
        /// ESocialConstantes.CAMINHO_SALVAR_XML. With export off, the path is cleared and the
        /// controls disabled. Errors show a message.
        /// </summary>
        void carregarDadosESocial() {
            try{
                using(DataTable dt = AppDominio.iConnection.getDadosSelect("SELECT FOESOCIAL_CONFIGURACAO_AGENTE.EXPORTAR_XML AS EXPORTAR_XML,"+ 
                                                                                       "FOESOCIAL_CONFIGURACAO_AGENTE.CAMINHO_XML AS CAMINHO_XML "+ 
                                                                                "FROM BETHADBA.FOESOCIAL_CONFIGURACAO_AGENTE AS FOESOCIAL_CONFIGURACAO_AGENTE", "CONFIG_ESOCIAL")){
                    if(dt.Rows.Count > 0){
                        textBox_esocial.Text = dt.Rows[0]["CAMINHO_XML"].ToString();
                        ESocialConstantes.CAMINHO_SALVAR_XML = textBox_esocial.Text;
                        checkBox_esocial.Checked = dt.Rows[0]["EXPORTAR_XML"].ToString() == "1";
                        if (!checkBox_esocial.Checked)
                        {
                            textBox_esocial.Text = "";
                            textBox_esocial.BackColor = BackColor;
                            textBox_esocial.Enabled = false;
                            button_esocial.Enabled = false;
                            ESocialConstantes.CAMINHO_SALVAR_XML = "";
                        }
                    }else{
                        // With no row, it inserts a default (export on, current directory) and
                        // loads again, now finding that row.
                        string lsInsert = "INSERT INTO BETHADBA.FOESOCIAL_CONFIGURACAO_AGENTE(EXPORTAR_XML, CAMINHO_XML) VALUES (1,'" + Environment.CurrentDirectory.Replace("'", "''") + "')";
                        try {
                            AppDominio.iConnection.executaSQL(lsInsert);
                            carregarDadosESocial();
                        }catch (Exception ex){
                            MessageBox.Show("Erro ao gravar o diretório padrão para salvar os XMLs do eSocial: " + ex.Message, "Erro");
                        }
                    }
                }
            }catch (Exception ex){
                MessageBox.Show("Erro ao carregar configurações dos XMLs do eSocial: " + ex.Message, "Erro");
            }
        }

        /// <summary>
        /// Ticking fills in the current directory when no path is set yet and enables the controls;
        /// the resulting text change flags the save. Unticking clears the path and the shared
        /// constant and flags a save.
        /// </summary>
        private void checkBox_esocial_CheckedChanged(object sender, EventArgs e) {
            if (checkBox_esocial.Checked) {
                if (ESocialConstantes.CAMINHO_SALVAR_XML == ""){
                    textBox_esocial.Text = Environment.CurrentDirectory;
                }
                textBox_esocial.BackColor = Color.White;
                textBox_esocial.Enabled = true;
                button_esocial.Enabled = true;
            }else {
                textBox_esocial.Text = "";
                textBox_esocial.BackColor = BackColor;
                textBox_esocial.Enabled = false;
                button_esocial.Enabled = false;
                ESocialConstantes.CAMINHO_SALVAR_XML = "";
                ibHaveUpdates = true;
                ibAlteracaoESocial = true;
            }
        }

        /// <summary>
        /// True when the update marker is 1 or 2, and the desired version is returned through the
        /// ref argument. Datacenter mode always gives false. Errors are logged and give false.
        /// </summary>
        private Boolean isAutoUpdateProcessando(ref String asVersaoDesejada) {
            Boolean lbRetorno = false;
            int i;
            String lsSQL;

            try {
                if(!AppDominio.Regedit.ibDataCenter) { 
                    lsSQL = "SELECT EXISTE_VERSAO_NOVA_BAIXADA, VERSAO_DESEJADA FROM BETHADBA.GEVERSAO_AGENTE WHERE CODIGO = 1";
                    using(DataTable ldtDataWindow = AppDominio.iConnection.getDadosSelect(lsSQL, "AutoUpdateProcessando")) {
                        if(ldtDataWindow.Rows.Count > 0) {
                            i = int.Parse(ldtDataWindow.Rows[0]["EXISTE_VERSAO_NOVA_BAIXADA"].ToString());
                            // For example, a marker of 0 gives false and keeps the caller's
                            // version string unchanged.
                            lbRetorno = (i == 1 || i == 2);
                            asVersaoDesejada = ldtDataWindow.Rows[0]["VERSAO_DESEJADA"].ToString();
                        }
                    }
                }
            }catch(Exception ex){
                ControleEventLog.of_incluir_log("Problema ao verificar se o AutoUpdate está processando: " + ex.Message + ex.StackTrace + ex.Source, "Erro");
            }

            return lbRetorno;
        }

        /// <summary>
        /// Asks ControleVersao. Only the result -3 counts as an outdated database, and only while
        /// connected.
        /// </summary>
        private Boolean isVersaoBancoDesatualizada() {
            int verificaVersao;
            string lsInfo;
            Boolean lbRetorno = false;

            if(AppData.BDisConnected) {
                ControleVersao iControleVersao = new ControleVersao(AppDominio.iConnection);
                verificaVersao = iControleVersao.realizaVerificacoesVersaoAgente(false, out lsInfo);
                lbRetorno = (verificaVersao == -3);
            }
            return lbRetorno;
        }

        /// <summary>
        /// Checks in order: no _userupdate session, no audit running, then it clears a stale update
        /// marker and requires the agent version check. Each early refusal shows a warning.
        /// </summary>
        private Boolean isPermiteIniciar() {
            Boolean lbRetorno = false;
            if(!AppDominio.iConnection.verificaUsuarioConectado("_userupdate")) { 

                if(!AppDominio.isAuditoriaProcessando()) { 

                    verificaBaixouVersaoNova();

                    if (AppDominio.verificaVersaoAgente())
                    {
                        InteracaoBanco liInteracaoBanco = new InteracaoBanco();
                        liInteracaoBanco.iConexao = AppDominio.iConnection;

                        lbRetorno = true;
                        // When isAtendimentoOnvio is true, the connection test also runs, but its
                        // result is only logged and lbRetorno stays true.
                        if(liInteracaoBanco.isAtendimentoOnvio()) {
                            testarConexaoTLS12();
                        }
                    }
                }else {
                    MessageBox.Show("A Auditoria está sendo inicializada ou parada. É necessário aguardar o término do processo para iniciar a comunicação com o Domínio Atendimento.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            } else {
                MessageBox.Show("A atualização do banco de dados está em execução. Deve-se aguardar o término da mesma para iniciar a comunicação com o Domínio Atendimento.", 
                                "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return lbRetorno;
        }

        /// <summary>
        /// Loads the proxy into the transmission controller before testing the connection. A
        /// TLSException message has its %mensagem_ambiente% placeholder replaced before logging;
        /// other errors are logged as well. Any exception returns false.
        /// </summary>
        private Boolean testarConexaoTLS12() {
            Boolean llRetorno = false;

            try {
                iControleTransmissao.carregarInformacoesProxy();
                llRetorno = SolbenorEnvironment.VerifiyDominioIntegrationServicesConnection();
            }catch(TLSException ex) {
                ControleEventLog.of_incluir_log(ex.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o ONVIO Atendimento"), "Erro");
            }catch(Exception ex) {
                ControleEventLog.of_incluir_log("Erro ao testar a comunicação com o Onvio Atendimento: " + ex.Message, "Erro");
            }

            return llRetorno;
        }

        /// <summary>
        /// Blocked when any one of these holds: an update user is connected, an audit is running,
        /// or the database is outdated.
        /// </summary>
        private Boolean isComunicacaoBancoBloqueada() {
            Boolean isRetorno = isUserUpdateConectado() || AppDominio.isAuditoriaProcessando() || isVersaoBancoDesatualizada();
            return isRetorno;
        }

        /// <summary>
        /// Rereads the environment situation and migration stage, unless DadosEscritorio.isOnvio is
        /// true for the cached situation. A changed situation decides through
        /// DadosEscritorio.isReiniciarGrupos. A changed stage decides through
        /// ControleEstagiosMigracao.isReiniciarGrupos only if the situation did not already ask for
        /// a restart. Both caches are updated either way; with no row they keep their values.
        /// Errors are logged and give false.
        /// </summary>
        private Boolean isAlterouAmbiente() {
            String lsSql;
            Boolean lbRetorno = false;

            try {
                if(!DadosEscritorio.isOnvio(iSituacaoAmbiente)) {
                    lsSql = Selects.getSelectDadosEscritorio();

                    DadosEscritorio.Situacao liSituacao;
                    ControleEstagiosMigracao.Estagio liEstagio;
                    using(DataTable ldtDataWindow = AppDominio.iConnection.getDadosSelect(lsSql, "isAlterouAmbiente")) {
                        if(ldtDataWindow.Rows.Count > 0) {
                            // Enum.Parse accepts the stored name or number; an unknown value
                            // throws and is logged below.
                            liSituacao = (DadosEscritorio.Situacao)Enum.Parse(typeof(DadosEscritorio.Situacao), ldtDataWindow.Rows[0]["SITUACAO"].ToString());
                            liEstagio = (ControleEstagiosMigracao.Estagio)Enum.Parse(typeof(ControleEstagiosMigracao.Estagio), ldtDataWindow.Rows[0]["ESTAGIO_MIGRACAO_COM_DADOS"].ToString());
                        }else {
                            liSituacao = iSituacaoAmbiente;
                            liEstagio = iEstagio;
                        }
                    }

                    //Se houve a alteração na Situação do Ambiente, verifica se é preciso reiniciar os grupos
                    if(liSituacao != iSituacaoAmbiente) {
                        // The cache is updated before deciding, so the same change is reported
                        // only once.
                        iSituacaoAmbiente = liSituacao;
                        lbRetorno = DadosEscritorio.isReiniciarGrupos(iSituacaoAmbiente);
                    }

                    //Se for reiniciar os grupos pela mudança da Situação, não precisa entrar neste trecho,
                    //caso a situação não tenha mudança e teve a alteração do estágio, verifica se é preciso reiniciar os grupos pela mudança do estágio
                    if(liEstagio != iEstagio) {
                        // Recorded even when the situation already asked for a restart, so the
                        // next call does not report the stage again.
                        iEstagio = liEstagio;
                        if(!lbRetorno) {
                            lbRetorno = ControleEstagiosMigracao.isReiniciarGrupos(iEstagio);
                        }
                    }
                }
            }catch(Exception ex) {
                ControleEventLog.of_incluir_log("Erro ao verificar a alteração de ambiente Atendimento: " + ex.Message, "Erro");
            }

            return lbRetorno;
        }

        /// <summary>
        /// Called to load the two caches; the restart answer is ignored.
        /// </summary>
        private void carregarTipoAmbiente() {
            isAlterouAmbiente();
        }

        /// <summary>
        /// Asks the database whether a data migration is running.
        /// </summary>
        private Boolean isEmMigracaoComDados() {
            Boolean llRetorno;
            InteracaoBanco liInteracaoBanco = new InteracaoBanco(AppDominio.iConnection);

            llRetorno = liInteracaoBanco.isEmMigracaoComDados();

            return llRetorno;
        }

        /// <summary>
        /// Uses the cached stage, so it is only as current as the last isAlterouAmbiente call.
        /// </summary>
        private Boolean isProcessandoRollback() { 
            return (ControleEstagiosMigracao.isEstagioProcessoRollback(iEstagio));
        }
    }
}
