/*
 * Hosts the agent's settings window and its tray icon. On load it first checks a named mutex so
 * that only one copy runs, then fills the executor list and copies stored settings into
 * AgentSettings and the controls, and may start the agent. Starting and stopping, plus state
 * changes raised through Agente_EstadoAlterado, all end in SetRunningState, which swaps the tray
 * icon and toggles the two action buttons. Any edit enables the save button, and saving writes to
 * AgentSettings and GeneralSystemPropertiesManager.Instance. FormClosing turns a close into hiding
 * to the tray unless allowClose was set first.
 */
using System;
using System.Windows.Forms;

namespace 싲
{
    public partial class AgenteExecucaoForm : Form
    {
        // Поля
        private 슼 agente;
        /// <summary>
        /// When false, FormClosing cancels every close, including one started by Application.Exit,
        /// and hides the form instead, so each real exit path sets this to true first.
        /// </summary>
        private bool allowClose;
        private bool silentClose;
        /// <summary>
        /// Kept in a field so the named mutex stays open for as long as the form exists.
        /// </summary>
        private System.Threading.Mutex instanceMutex;
        /// <summary>
        /// Two slots preset to a.i.싡(). The constructor copies args over them, so a single argument
        /// leaves the second slot at its default, and more than two arguments make CopyTo throw.
        /// </summary>
        private string[] startArgs = new string[] { a.i.싡(), a.i.싡() };

        private 슼 Agente
        {
            get { return this.agente; }
            set { this.agente = value; }
        }

        /// <summary>
        /// When true, buttonClose_Click skips the Yes/No confirmation and exits straight away.
        /// </summary>
        public bool SilentClose
        {
            get { return this.silentClose; }
            set { this.silentClose = value; }
        }

        public AgenteExecucaoForm(string[] args)
        {
            this.InitializeComponent();
            this.UpdateTrayIcon(false);
            args.CopyTo(this.startArgs, 0);
            슼.싲(new EventHandler<AgenteExecucaoAssistente.Enums.Estado>(this.Agente_EstadoAlterado));
            // If the 슼 constructor throws, only a message is shown and Agente stays null. Shutdown
            // checks for that null case.
            try
            {
                this.Agente = new 슼(this);
            }
            catch
            {
                MessageBox.Show(a.i.슲(), a.i.시(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public void Agente_EstadoAlterado(object sender, AgenteExecucaoAssistente.Enums.Estado estado)
        {
            // Invoke runs this on the form's UI thread and blocks the raising thread until it
            // finishes. Only Estado.Iniciado counts as running, and every other state shows the
            // stopped look.
            Action action = () => this.SetRunningState(estado == AgenteExecucaoAssistente.Enums.Estado.Iniciado);
            this.Invoke(action);
        }

        private bool IsAlreadyRunning()
        {
            bool createdNew;
            // initiallyOwned is true, so createdNew comes back false only when a mutex named after
            // this assembly already exists, for example one held by an earlier copy of the
            // program.
            this.instanceMutex = new System.Threading.Mutex(true, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, out createdNew);
            return !createdNew;
        }

        private void LoadExecutorNames()
        {
            var names = 슭.GetDataSourceNames();
            // The combo box is Sorted, so the names are listed alphabetically whatever order they
            // come back in.
            if (names.Length > 0)
            {
                this.comboBoxExecutorName.Items.AddRange(names);
            }
        }

        private void StartAgent()
        {
            if (!싞.싺())
            {
                MessageBox.Show(a.i.싴(), a.i.시(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The agent methods run in this order: 슎 runs before the UI shows running, and 슬 runs
            // after it.
            if (this.Agente.CanStart())
            {
                this.Agente.슎();
                this.SetRunningState(true);
                this.Agente.슬();
            }
            else
            {
                // A refused start is silent in local mode, so an automatic start there shows no
                // dialog.
                if (!AgentSettings.IsLocalMode())
                {
                    MessageBox.Show(a.i.슟(), a.i.시());
                }
            }
        }

        private void StopAgent()
        {
            // The UI is switched to stopped before stopping; if the stop throws StopCancelledException, it is switched
            // back to running.
            this.SetRunningState(false);
            try
            {
                this.Agente.Stop();
            }
            catch (StopCancelledException)
            {
                this.SetRunningState(true);
            }
        }

        private void LoadSettings()
        {
            this.Text += a.i.싈() + 싞.슨();
            if (this.startArgs.Length > 0)
            {
                AgentSettings.SetLocalMode(싞.싲(this.startArgs[0], a.i.슮()) == 0);
                AgentSettings.슨(싞.싲(this.startArgs[0], a.i.슖()) == 0);
            }
            var settings = GeneralSystemPropertiesManager.Instance;
            // Each read supplies its own default. For example, a missing running type gives 0 and
            // a missing max-actions value gives Environment.ProcessorCount.
            string ExecutorName = settings.GetFirstOrDefault(a.i.싚(), false, a.i.싡());
            bool ExecutorAuthenticationType = settings.GetFirstOrDefault(a.i.싮(), false, false);
            string ExecutorLogin = settings.GetFirstOrDefault(a.i.싨(), false, a.i.싡());
            // The password is stored and read as an int, so only numeric passwords survive a save
            // and load.
            int ExecutorPassword = settings.GetFirstOrDefault(a.i.슽(), false, 0);
            string ExecutorEmailHost = settings.GetFirstOrDefault(a.i.싍(), false, a.i.싡());
            // The email field and the chatbot password are the only reads that pass true.
            // SaveAuthentication writes the email field with the same true flag.
            string ExecuterEmailField = settings.GetFirstOrDefault(a.i.슒(), true, a.i.싡());
            int RunningType = settings.GetFirstOrDefault(a.i.슶(), false, 0);
            int ConnectToProd = settings.GetFirstOrDefault(a.i.슰(), false, 0);
            AgentSettings.슬(settings.GetFirstOrDefault(a.i.싾(), false, 1));
            AgentSettings.SetMaxActions(settings.GetFirstOrDefault(a.i.싃(), false, Environment.ProcessorCount));
            AgentSettings.ExecutorAuthenticationType = ExecutorAuthenticationType;
            AgentSettings.ExecutorLogin = ExecutorLogin;
            AgentSettings.ExecutorPassword = ExecutorPassword;
            AgentSettings.ExecutorEmailHost = ExecutorEmailHost;
            AgentSettings.ExecutorEmailField = ExecuterEmailField;
            AgentSettings.SetRunningType(RunningType);
            // Only the value 1 turns this on, and 0 or any other number turns it off.
            AgentSettings.SetConnectToProd(ConnectToProd == 1);
            AgentSettings.Login = 슕.슨();

            // The executor name from settings is applied only when AgentSettings.IsLocalMode() is false; otherwise the
            // extra settings below are read instead.
            if (!AgentSettings.IsLocalMode())
            {
                AgentSettings.SetExecutorName(ExecutorName);
            }
            else
            {
                AgentSettings.ChatbotDatabase = settings.GetFirstOrDefault(a.i.싌(), false, a.i.싡());
                AgentSettings.ChatbotHost = settings.GetFirstOrDefault(a.i.싔(), false, a.i.싡());
                AgentSettings.ChatbotPort = settings.GetFirstOrDefault(a.i.싅(), false, 0);
                AgentSettings.ChatbotUser = settings.GetFirstOrDefault(a.i.슻(), false, a.i.싡());
                AgentSettings.ChatbotPassword = settings.GetFirstOrDefault(a.i.싩(), true, a.i.싡());
                AgentSettings.VersionsFolder = settings.GetFirstOrDefault(a.i.쌄(), false, a.i.싡());
            }

            // The combo is a DropDownList, so this selects the matching item only if
            // LoadExecutorNames already added it. That is why Load fills the names before loading
            // settings.
            this.comboBoxExecutorName.Text = ExecutorName;
            // Setting this fires CheckStateChanged only when the value changes. A stored false
            // leaves the login boxes disabled as the designer set them, and a stored true enables
            // them.
            this.checkBoxAdvanced.Checked = ExecutorAuthenticationType;
            this.textBoxLogin.Text = ExecutorLogin;
            // A stored 0 is shown as a.i.싡() rather than as the digit 0.
            this.textBoxPassword.Text = (ExecutorPassword == 0) ? a.i.싡() : ExecutorPassword.ToString();
            this.textBoxEmailHost.Text = ExecutorEmailHost;
            this.textBoxEmailFieldName.Text = ExecuterEmailField;
            // A running type of 1 checks the instance option and 0 checks the daemon option. Any
            // other value leaves both unchecked, and a later save then stores 0.
            this.radioButtonExecInstance.Checked = (RunningType == 1);
            this.radioButtonExecDemon.Checked = (RunningType == 0);

            // When AgentSettings.IsLocalMode() is true the executor name cannot be changed from the form.
            if (AgentSettings.IsLocalMode())
            {
                this.comboBoxExecutorName.Enabled = false;
            }

            슑.싲(AgentSettings.슬());
        }

        private void SaveRunningType()
        {
            // Only the two values 1 and 0 are produced, and this one number goes to 슭.슬,
            // AgentSettings and the stored settings.
            int RunningType = this.radioButtonExecInstance.Checked ? 1 : 0;

            슭.슬(Application.ExecutablePath, RunningType.ToString());

            AgentSettings.SetRunningType(RunningType);
            var settings = GeneralSystemPropertiesManager.Instance;
            settings.Save(a.i.슶(), RunningType.ToString(), false);
        }

        private void SaveAuthentication()
        {
            bool ExecutorAuthenticationType = this.checkBoxAdvanced.Checked;
            // With the personal account unchecked, empty-style defaults are saved instead of
            // whatever the text boxes still hold.
            string ExecutorLogin = a.i.싡();
            string ExecutorEmailHost = a.i.싡();
            string ExecuterEmailField = a.i.싡();
            int ExecutorPassword = 0;

            if (ExecutorAuthenticationType)
            {
                ExecutorLogin = this.textBoxLogin.Text;
                ExecutorEmailHost = this.textBoxEmailHost.Text;
                ExecuterEmailField = this.textBoxEmailFieldName.Text;
                // A failed parse leaves the password as 0. For example, "1234" saves 1234, but
                // "abc" or "99999999999", which overflows an int, saves 0.
                Int32.TryParse(this.textBoxPassword.Text, out ExecutorPassword);
            }

            AgentSettings.ExecutorAuthenticationType = ExecutorAuthenticationType;
            AgentSettings.ExecutorLogin = ExecutorLogin;
            AgentSettings.ExecutorPassword = ExecutorPassword;
            AgentSettings.ExecutorEmailHost = ExecutorEmailHost;
            AgentSettings.ExecutorEmailField = ExecuterEmailField;

            var settings = GeneralSystemPropertiesManager.Instance;
            settings.Save(a.i.싮(), ExecutorAuthenticationType.ToString(), false);
            settings.Save(a.i.싨(), ExecutorLogin, false);
            settings.Save(a.i.슽(), ExecutorPassword.ToString(), false);
            settings.Save(a.i.싍(), ExecutorEmailHost, false);
            settings.Save(a.i.슒(), ExecuterEmailField, true);
        }

        private void SaveExecutorName()
        {
            string ExecutorName = this.comboBoxExecutorName.Text;
            AgentSettings.SetExecutorName(ExecutorName);
            var settings = GeneralSystemPropertiesManager.Instance;
            settings.Save(a.i.싚(), ExecutorName, false);
        }

        private bool PrepareStart()
        {
            // If AgentSettings.슨() is true, 쌅 runs and the agent starts here; AutoStart may then call
            // StartAgent a second time.
            if (AgentSettings.슨())
            {
                this.Agente.쌅();
                this.StartAgent();
                return true;
            }
            // A true result from 싰 shows a message and returns false, and Load then exits the
            // application.
            if (this.Agente.싰())
            {
                MessageBox.Show(a.i.싇(), a.i.습(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        private void AutoStart()
        {
            // Starts automatically when the stored running type is 1 or when AgentSettings.IsLocalMode() is true.
            if (AgentSettings.GetRunningType() == 1 || AgentSettings.IsLocalMode())
            {
                this.StartAgent();
            }
        }

        /// <summary>
        /// The test button starts the agent and is enabled only while stopped. The activate button
        /// stops the agent and is enabled only while running.
        /// </summary>
        private void SetRunningState(bool running)
        {
            this.UpdateTrayIcon(running);
            this.buttonConexTest.Enabled = !running;
            this.buttonConexActivate.Enabled = running;
        }

        private void UpdateTrayIcon(bool running)
        {
            if (running)
            {
                this.notifyIcon.Icon = TrayIcons.GetRunning();
                this.notifyIcon.Text = a.i.십();
            }
            else
            {
                this.notifyIcon.Icon = TrayIcons.GetStopped();
                this.notifyIcon.Text = a.i.슍();
            }
        }

        private void EnableSave()
        {
            if (!this.buttonSaveNexec.Enabled)
            {
                this.buttonSaveNexec.Enabled = true;
            }
        }

        private void DisableSave()
        {
            if (this.buttonSaveNexec.Enabled)
            {
                this.buttonSaveNexec.Enabled = false;
            }
        }

        public void HideToTray()
        {
            this.Hide();
            // The value 5000 is the balloon's timeout in milliseconds.
            this.notifyIcon.ShowBalloonTip(5000);
        }

        /// <summary>
        /// This does not set allowClose, so FormClosing cancels the exit unless the caller has
        /// already set it, as buttonClose_Click does.
        /// </summary>
        public void ExitApplication()
        {
            Application.Exit();
        }

        public void ForceExit()
        {
            this.allowClose = true;
            Application.Exit();
        }

        /// <summary>
        /// Any StopCancelledException thrown by Stop reaches the caller unhandled.
        /// </summary>
        public void Shutdown()
        {
            if (this.Agente != null)
            {
                this.Agente.Stop();
            }
        }
        // Методы

        private void buttonSaveNexec_Click(object sender, EventArgs e)
        {
            // Saves the name, then the running type, then the authentication, and only after all
            // three disables the button.
            this.SaveExecutorName();
            this.SaveRunningType();
            this.SaveAuthentication();
            this.DisableSave();
        }

        private void buttonHide_Click(object sender, EventArgs e)
        {
            this.HideToTray();
        }

        private void AgenteExecucaoForm_Load(object sender, EventArgs e)
        {
            // The mutex check comes first, so a second copy exits before it loads or starts
            // anything.
            if (this.IsAlreadyRunning())
            {
                // When AgentSettings.IsLocalMode() is true, a second copy exits without a message.
                if (!AgentSettings.IsLocalMode())
                {
                    MessageBox.Show(a.i.쌊(), a.i.습(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                // This must be set before Application.Exit, or FormClosing would cancel the exit
                // and only hide the form.
                this.allowClose = true;
                Application.Exit();
            }
            else
            {
                this.LoadExecutorNames();
                this.LoadSettings();
                if (!this.PrepareStart())
                {
                    this.allowClose = true;
                    Application.Exit();
                }
                else
                {
                    this.AutoStart();
                    // LoadSettings fills the controls, and their change handlers call EnableSave.
                    // This call clears that, so the button shows only edits the user makes
                    // afterwards.
                    this.DisableSave();
                }
            }
        }

        private void buttonConexTest_Click(object sender, EventArgs e)
        {
            this.StartAgent();
        }

        private void buttonConexActivate_Click(object sender, EventArgs e)
        {
            this.StopAgent();
        }

        private void radioButtonExecInstance_ClientSizeChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void radioButtonExecDemon_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void checkBoxAdvanced_CheckStateChanged(object sender, EventArgs e)
        {
            // All four account fields are editable only while the personal account option is
            // checked.
            this.textBoxLogin.Enabled = this.checkBoxAdvanced.Checked;
            this.textBoxPassword.Enabled = this.checkBoxAdvanced.Checked;
            this.textBoxEmailHost.Enabled = this.checkBoxAdvanced.Checked;
            this.textBoxEmailFieldName.Enabled = this.checkBoxAdvanced.Checked;
            this.EnableSave();
        }

        private void textBoxLogin_TextChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void textBoxEmailHost_Validated(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void textBoxEmailFieldName_TextChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void comboBoxExecutorName_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableSave();
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Brings back the form that HideToTray or a cancelled close had hidden.
            this.Show();
        }

        private void AgenteExecucaoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.allowClose)
            {
                // This is done whatever e.CloseReason is, so the close button and Alt+F4 both hide
                // to the tray.
                e.Cancel = true;
                this.HideToTray();
            }
        }

        public void buttonClose_Click(object sender, EventArgs e)
        {
            bool slg = false;
            if (this.SilentClose)
            {
                slg = true;
            }
            else
            {
                slg = (MessageBox.Show(a.i.싿(), a.i.시(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
            }

            if (slg)
            {
                try
                {
                    // allowClose is reset to false if StopCancelledException is thrown while stopping, so a later close
                    // hides to the tray again.
                    this.allowClose = true;
                    // If Shutdown throws, ExitApplication is skipped and the form stays open.
                    this.Shutdown();
                    this.ExitApplication();
                }
                catch (StopCancelledException)
                {
                    this.allowClose = false;
                }
            }
        }

        protected override bool ProcessCmdKey(
            ref Message msg,
            Keys keyData)
        {
            // Ctrl+Shift+Alt+D is always consumed here; when AgentSettings.IsLocalMode() is true, the clipboard text is
            // replaced with the result of 슨 applied to it.
            if (keyData == (Keys.D | Keys.Shift | Keys.Control | Keys.Alt))
            {
                if (AgentSettings.IsLocalMode())
                {
                    var settings = GeneralSystemPropertiesManager.Instance;
                    var clipboardValue = Clipboard.GetText();
                    Clipboard.SetText(settings.슨(clipboardValue, false));
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
