/*
 * Hosts a chat panel that a COM client can embed: the user's question is echoed into a read-only
 * rich text log, sent through an AIAgentManager, and the reply replaces the temporary processing
 * line. Connecting takes two steps. Switching the toggle on raises OnInitializeConection, and the
 * host is expected to call InitializeConetion, which decrypts the credentials and creates the
 * manager; the toggle handler then initializes it and opens the WebSocket. The flags isConnected,
 * isProcessing and isLoading, all read and written on the UI thread, decide whether Send is
 * enabled, whether the cancel button appears and whether the progress bar is drawn. SQL blocks in
 * replies become separate SqlRichTextBox controls laid over the log; they are tracked in
 * sqlRichTextBoxes and moved on scroll and resize, and by a polling timer.
 */
using OpenArenaControlChat.Managers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Criptografia;

namespace OpenArenaControlChat
{
    /// <summary>
    /// The same class id is repeated in the ComClass attribute and in the ClassId constant below,
    /// so all three must change together.
    /// </summary>
    [Guid("6ade4720-8393-4c76-8225-6bd3b65977ca")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("OpenArenaControlChat.__InteropUCControlChat")]
    [Microsoft.VisualBasic.ComClass("6ade4720-8393-4c76-8225-6bd3b65977ca", "6d95867b-8be4-437a-9cb4-9788a84a613c", "6be96d9b-bc73-4906-a404-3fcf32bb97c9")]
    public class ControlChat : UserControl, _InteropUCControlChat
    {
        /// <summary>
        /// This reads and writes the question box directly. Writing the placeholder text here makes
        /// SendMessage ignore the box until the user types something else.
        /// </summary>
        public string InputText
        {
            get { return txtPergunta.Text; }
            set { txtPergunta.Text = value; }
        }
        /// <summary>
        /// Every message goes straight to the base procedure; the override adds no handling of its
        /// own.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        #region Código gerado pelo windows forms

        /// <summary>
        /// Called by the .NET COM registration machinery with the type being registered. The
        /// registry work is handed to Windows_Registries.ClassRegistration.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always), ComRegisterFunction]
        private static void RegistraObjetoCOM(Type e)
        {
            Windows_Registries.ClassRegistration.RegistraObjetoCOM(e);
        }

        /// <summary>
        /// This is the unregistration counterpart of RegistraObjetoCOM and is also handed to
        /// ClassRegistration.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always), ComUnregisterFunction]
        private static void RegistraObjetoCOM_Unregister(Type e)
        {
            Windows_Registries.ClassRegistration.UnregisterFunction(e);
        }

            /// <summary>
            /// These constants repeat the three GUIDs given to the ComClass attribute: class,
            /// interface and events, in that order.
            /// </summary>
            public const string ClassId = "6ade4720-8393-4c76-8225-6bd3b65977ca";
            public const string InterfaceId = "6d95867b-8be4-437a-9cb4-9788a84a613c";
            public const string EventsId = "6be96d9b-bc73-4906-a404-3fcf32bb97c9";

        /// <summary>
        /// This forwards to the inherited Visible, so the value a COM client sets is the one
        /// WinForms uses for layout and painting.
        /// </summary>
        public bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// This forwards to the inherited Enabled, so disabling the whole control also disables
        /// every child control.
        /// </summary>
        public bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        /// <summary>
        /// This only forwards; it repaints the control and its children at once.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// This container owns loadingTimer and toolTip, because both are built with it in
        /// InitializeComponent. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel pnlMain;
        private Panel pnlHeader;
        private Panel pnlChat;
        private Panel pnlInput;
        private Panel pnlSeparator;
        private Label lblTitle;
        private TextBox txtPergunta;
        private Button btnEnviar;
        private Button btnCancelar;
        private PictureBox picLoading;
        /// <summary>
        /// This timer drives the progress bar drawn on the send button. Its 100 ms interval and
        /// Tick handler are set in the constructor, not in the designer code.
        /// </summary>
        private System.Windows.Forms.Timer loadingTimer;
        private RichTextBox txtChat;
        /// <summary>
        /// This toggle switches the agent connection on and off; its CheckedChanged event is wired
        /// in the constructor.
        /// </summary>
        private ToggleButton toggleButtonAgentes;
        private ToolTip toolTip;

        // NOTE: Os procedimentos a seguir são exigidos pelo Windows Form Designer
        // Podem ser modificados usando o Windows Form Designer.
        // Não os modifique usando o editor de códigos.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pnlMain = new Panel();
            pnlChat = new Panel();
            txtChat = new RichTextBox();
            picLoading = new PictureBox();
            pnlInput = new Panel();
            btnEnviar = new Button();
            btnCancelar = new Button();
            txtPergunta = new TextBox();
            pnlSeparator = new Panel();
            pnlHeader = new Panel();
            lblTitle = new Label();
            toggleButtonAgentes = new ToggleButton();
            loadingTimer = new System.Windows.Forms.Timer(components);
            toolTip = new ToolTip(components);
            pnlMain.SuspendLayout();
            pnlChat.SuspendLayout();
            ((ISupportInitialize)picLoading).BeginInit();
            pnlInput.SuspendLayout();
            pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.BackColor = Color.White;
            pnlMain.BorderStyle = BorderStyle.FixedSingle;
            pnlMain.Controls.Add(pnlChat);
            pnlMain.Controls.Add(pnlInput);
            pnlMain.Controls.Add(pnlSeparator);
            pnlMain.Controls.Add(pnlHeader);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(10, 10);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(780, 430);
            pnlMain.TabIndex = 0;
            // 
            // pnlChat
            // 
            pnlChat.Controls.Add(txtChat);
            pnlChat.Controls.Add(picLoading);
            pnlChat.Dock = DockStyle.Fill;
            pnlChat.Location = new Point(0, 61);
            pnlChat.Name = "pnlChat";
            pnlChat.Padding = new Padding(15);
            pnlChat.Size = new Size(778, 289);
            pnlChat.TabIndex = 2;
            // 
            // txtChat
            // 
            txtChat.AutoWordSelection = true;
            txtChat.BackColor = Color.FromArgb(250, 251, 252);
            txtChat.BorderStyle = BorderStyle.None;
            txtChat.Dock = DockStyle.Fill;
            txtChat.Font = new Font(LanguageManager.GetInstance().FontFamilyName, 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtChat.ForeColor = Color.FromArgb(55, 65, 81);
            txtChat.Location = new Point(15, 15);
            txtChat.Name = "txtChat";
            txtChat.ReadOnly = true;
            txtChat.Size = new Size(748, 259);
            txtChat.TabIndex = 0;
            txtChat.Text = "";
            txtChat.WordWrap = false;
            // 
            // picLoading
            // 
            picLoading.BackColor = Color.Transparent;
            picLoading.Location = new Point(25, 220);
            picLoading.Name = "picLoading";
            picLoading.Size = new Size(20, 20);
            picLoading.SizeMode = PictureBoxSizeMode.StretchImage;
            picLoading.TabIndex = 1;
            picLoading.TabStop = false;
            picLoading.Visible = false;
            // 
            // pnlInput
            // 
            pnlInput.BackColor = Color.FromArgb(248, 250, 252);
            pnlInput.Controls.Add(txtPergunta);
            pnlInput.Controls.Add(btnCancelar);
            pnlInput.Controls.Add(btnEnviar);
            pnlInput.Dock = DockStyle.Bottom;
            pnlInput.Location = new Point(0, 350);
            pnlInput.Name = "pnlInput";
            pnlInput.Padding = new Padding(15, 10, 15, 15);
            pnlInput.Size = new Size(778, 78);
            pnlInput.TabIndex = 1;
            // 
            // btnEnviar
            // 
            btnEnviar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnEnviar.BackColor = Color.FromArgb(59, 130, 246);
            btnEnviar.FlatAppearance.BorderSize = 0;
            btnEnviar.FlatStyle = FlatStyle.Flat;
            btnEnviar.Font = new Font(LanguageManager.GetInstance().FontFamilyName, 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnEnviar.ForeColor = Color.White;
            btnEnviar.Location = new Point(680, 15);
            btnEnviar.Name = "btnEnviar";
            btnEnviar.Size = new Size(75, 48);
            btnEnviar.TabIndex = 1;
            btnEnviar.Text = LanguageManager.GetInstance().SendText;
            btnEnviar.UseVisualStyleBackColor = false;
            btnEnviar.Click += btnEnviar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancelar.BackColor = Color.FromArgb(200, 200, 200);
            btnCancelar.Cursor = Cursors.Hand;
            btnCancelar.FlatAppearance.BorderSize = 0;
            btnCancelar.FlatStyle = FlatStyle.Flat;
            btnCancelar.Font = new Font(LanguageManager.GetInstance().FontFamilyName, 6F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = Color.White;
            btnCancelar.Location = new Point(615, 18);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(30, 42);
            btnCancelar.TabIndex = 2;
            btnCancelar.Text = LanguageManager.GetInstance().CancelButtonText;
            btnCancelar.UseVisualStyleBackColor = false;
            btnCancelar.Visible = false;
            btnCancelar.Click += btnCancelar_Click;
            toolTip.SetToolTip(btnCancelar, LanguageManager.GetInstance().CancelButtonToolTip);
            // 
            // txtPergunta
            // 
            txtPergunta.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtPergunta.BackColor = Color.White;
            txtPergunta.BorderStyle = BorderStyle.FixedSingle;
            txtPergunta.Font = new Font(LanguageManager.GetInstance().FontFamilyName, 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtPergunta.ForeColor = Color.FromArgb(55, 65, 81);
            txtPergunta.Location = new Point(15, 15);
            txtPergunta.Multiline = true;
            txtPergunta.Name = "txtPergunta";
            txtPergunta.ScrollBars = ScrollBars.Vertical;
            txtPergunta.Size = new Size(650, 48);
            txtPergunta.TabIndex = 0;
            // 
            // pnlSeparator
            // 
            pnlSeparator.BackColor = Color.FromArgb(229, 231, 235);
            pnlSeparator.Dock = DockStyle.Top;
            pnlSeparator.Location = new Point(0, 60);
            pnlSeparator.Name = "pnlSeparator";
            pnlSeparator.Size = new Size(778, 1);
            pnlSeparator.TabIndex = 3;
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = Color.White;
            pnlHeader.Controls.Add(toggleButtonAgentes);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(20, 0, 20, 0);
            pnlHeader.Size = new Size(778, 60);
            pnlHeader.TabIndex = 0;
            // 
            // lblTitle
            // 
            lblTitle.Font = new Font(LanguageManager.GetInstance().FontFamilyName, 13F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTitle.ForeColor = Color.FromArgb(255, 102, 0);
            lblTitle.Location = new Point(0, 20);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(778, 21);
            lblTitle.TabIndex = 0;
            lblTitle.Text = LanguageManager.GetInstance().HeaderTitle;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // toggleButtonAgentes
            // 
            toggleButtonAgentes.Text = "";
            toggleButtonAgentes.Location = new Point(25, 18);
            toggleButtonAgentes.Name = "toggleButtonAgentes";
            toggleButtonAgentes.Size = new Size(55, 26);
            toggleButtonAgentes.TabIndex = 2;
            toggleButtonAgentes.IsChecked = false;
            toggleButtonAgentes.LockAfterActivation = true;
            toolTip.SetToolTip(toggleButtonAgentes, LanguageManager.GetInstance().AgentsToggleToolTip);
            // 
            // ControlChat
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(241, 245, 249);
            this.Controls.Add(pnlMain);
            this.Name = "ControlChat";
            this.Padding = new Padding(10);
            this.Size = new Size(800, 450);
            pnlMain.ResumeLayout(false);
            pnlChat.ResumeLayout(false);
            ((ISupportInitialize)picLoading).EndInit();
            pnlInput.ResumeLayout(false);
            pnlInput.PerformLayout();
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true. In that case it tries, in order, to
        /// close the WebSocket, dispose the manager, stop the loading timer and dispose components.
        /// Each failure is swallowed, so the base disposal is always reached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) managed objects may already be finalized, so
            // this path goes straight to the base call.
            if (disposing)
            {
                try
                {
                    if (_agentManager != null)
                    {
                        try
                        {
                            // The wait is capped at 3 seconds so that disposal cannot hang on a
                            // stalled socket close; the disconnect runs on the thread pool, so its
                            // continuations do not need this blocked thread. Any exception is
                            // swallowed so that the timer and components are still disposed.
                            Task.Run(() => _agentManager.DisconnectWebSocketAsync()).Wait(3000);
                            // This line is reached when the wait returns, even if it returns false
                            // after the 3-second timeout. A faulted disconnect throws out of Wait,
                            // and then this line and the null-out are skipped.
                            _agentManager.Dispose();
                            // Setting the field to null makes a second Dispose call skip the
                            // disconnect and dispose block.
                            _agentManager = null;
                        }
                        catch
                        {
                            // Ignorar erros ao desconectar
                        }
                    }

                    if (loadingTimer != null)
                    {
                        // Stopping the timer before disposing it means no Tick runs while the
                        // control is being torn down.
                        loadingTimer.Stop();
                        loadingTimer.Dispose();
                    }

                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                catch
                {
                    // Ignorar erros durante o descarte
                }
            }
            // The base class releases the window handle and child controls, so this call must run
            // on both paths.
            base.Dispose(disposing);
        }
        #endregion

        // Consts
            private const string SECRET_KEY = "<SECRET_KEY>";

        // WebSocket connection manager
            private AIAgentManager _agentManager;

        // Estado da conexão
            private bool isConnected = false;
            /// <summary>
            /// This flag is true from the start of SendMessage until ResetSendState or the cancel
            /// click. It blocks a second send, and the 2-second timer reads it to decide whether to
            /// show the cancel button.
            /// </summary>
            private bool isProcessing = false;
            /// <summary>
            /// Only StartPulsing and StopPulsing change this flag. btnEnviar_Paint draws the
            /// progress bar only while it is true, and LoadingTimer_Tick does nothing while it is
            /// false.
            /// </summary>
            private bool isLoading = false;
            /// <summary>
            /// This is a fraction from 0 to 1 of the sweep across the send button. It grows by 0.06
            /// per timer tick and wraps to 0.
            /// </summary>
            private float loadingProgress = 0f;

        // Cancelamento de requisições
            private CancellationTokenSource _cancellationTokenSource;

        // Timer para detectar rolagem do chat
            private System.Windows.Forms.Timer cursorBlinkTimer;
            /// <summary>
            /// This holds the last client Y coordinate of character 0 in txtChat. A change means
            /// the log scrolled, even if no VScroll event was raised.
            /// </summary>
            private int lastScrollPosition = 0;
        
        // SQL RichTextBoxes
            private List<SqlRichTextBoxInfo> sqlRichTextBoxes = new List<SqlRichTextBoxInfo>();
            // Delegate
                public delegate void OnInitializeConetionEventHandler();

            /// <summary>
            /// This event is raised synchronously from the toggle handler just before it checks
            /// _agentManager. Only a handler that calls InitializeConetion before returning has the
            /// manager ready in time.
            /// </summary>
            public event OnInitializeConetionEventHandler OnInitializeConection;

            // Delegate
                public delegate void OnTransferirSqlEventHandler(string asConteudo);

            /// <summary>
            /// This event carries the content passed to TransferirSql to the host. Exceptions the
            /// host throws inside its handler are caught by TransferirSql.
            /// </summary>
            public event OnTransferirSqlEventHandler OnTransferirSql;

        /// <summary>
        /// The order matters. The designer builds the controls, the chat box is set to wrap, the
        /// welcome message and placeholder are written, Send is disabled, then the handlers and
        /// timers are attached. Because of this order, nothing written during setup triggers the
        /// scroll or resize handlers.
        /// </summary>
        public ControlChat()
        {
            InitializeComponent();
            
            // Configure txtChat for better wrapping behavior
            txtChat.DetectUrls = false;
            txtChat.EnableAutoDragDrop = false;
            txtChat.AutoWordSelection = false;
            // This overrides the designer's WordWrap = false. With wrapping on, text positions
            // change on resize, which is why ControlChat_Resize moves the SQL overlays.
            txtChat.WordWrap = true;
            
            // This writes the welcome line into the log before any handler is attached. It is the
            // first message, so no leading blank line is added.
            InitializeCustomComponent();
            InitializeTheme();
            btnEnviar.Enabled = false; // Desabilitado até conexão inicializar
            
            // Subscribe to ToggleButton events
            toggleButtonAgentes.CheckedChanged += toggleButtonAgentes_CheckedChanged;
            
            // Load fires once, when the control is first shown. It puts the caret at the end of
            // the placeholder text.
            this.Load += ControlChat_Load;
            // The resize handler is attached to txtChat, not to the UserControl. The SQL overlays
            // follow the chat box's own width, which docking changes whenever the control is
            // resized.
            this.txtChat.Resize += ControlChat_Resize;
            // VScroll covers scrolling with the scrollbar or the mouse. The polling timer below
            // covers position changes that raise no event.
            this.txtChat.VScroll += txtChat_VScroll;
            this.btnEnviar.Click += btnEnviar_Click;
            // A custom paint handler draws the whole send button, including the disabled colors
            // and the progress bar.
            this.btnEnviar.Paint += btnEnviar_Paint;
            this.btnEnviar.EnabledChanged += btnEnviar_EnabledChanged;
            btnCancelar.Paint += btnCancelar_Paint;
            // Enter sends and Shift+Enter is left to the multiline text box.
            txtPergunta.KeyDown += txtPergunta_KeyDown;

            // Timer de detecção de rolagem sempre ativo
            cursorBlinkTimer = new System.Windows.Forms.Timer();
            cursorBlinkTimer.Interval = 10; // 10ms
            cursorBlinkTimer.Tick += CursorBlinkTimer_Tick;
            // This timer runs for the whole life of the control, but each tick does nothing until
            // at least one SQL overlay exists.
            cursorBlinkTimer.Start();
            
            // Timer da animação de loading do botão
            if (loadingTimer != null)
            {
                // With 100 ms ticks and a step of 0.06, the progress reaches 1.02 on the 17th tick
                // and wraps to 0, so one sweep of the bar takes about 1.7 seconds.
                loadingTimer.Interval = 100;
                loadingTimer.Tick += LoadingTimer_Tick;
            }
        }

        public void SetWorkflowId(string asValue)
        {

        }

        #region Control Events

            /// <summary>
            /// The placeholder is real text in the box, so putting the caret at its end lets typing
            /// simply append to it.
            /// </summary>
            private void ControlChat_Load(object sender, EventArgs e)
            {
                txtPergunta.Focus();
                
                // Posicionar o cursor no final do texto
                txtPergunta.Select(txtPergunta.Text.Length, 0);
            }

            /// <summary>
            /// Widths are updated first because txtChat rewraps on resize and character positions
            /// move. UpdateSqlPositions then reads the new positions.
            /// </summary>
            private void ControlChat_Resize(object sender, EventArgs e)
            {
                // Update all SQL RichTextBoxes to match new width
                foreach (var sqlInfo in sqlRichTextBoxes)
                {
                    // Disposed or null overlays are skipped but stay in the list.
                    if (sqlInfo.Control != null && !sqlInfo.Control.IsDisposed)
                    {
                        sqlInfo.Control.UpdateParentWidth(txtChat.Width);
                    }
                }
                
                // Update positions after resize
                UpdateSqlPositions();
            }

            private void txtChat_VScroll(object sender, EventArgs e)
            {
                // Update SQL positions when chat scrolls vertically
                UpdateSqlPositions();
            }

            /// <summary>
            /// This polls every 10 ms. It compares the Y coordinate of character 0 with the last
            /// value and moves the overlays only when it changed. Any exception from reading the
            /// position is swallowed, so the timer keeps running.
            /// </summary>
            private void CursorBlinkTimer_Tick(object sender, EventArgs e)
            {
                // Detect scroll position changes to update SQL positions
                if (sqlRichTextBoxes.Count > 0)
                {
                    try
                    {
                        // Character 0 moves up as the content scrolls down. For example, the value
                        // is 0 at the top and -120 after scrolling 120 pixels, and any difference
                        // triggers an update.
                        int currentScrollPosition = txtChat.GetPositionFromCharIndex(0).Y;
                        if (currentScrollPosition != lastScrollPosition)
                        {
                            lastScrollPosition = currentScrollPosition;
                            UpdateSqlPositions();
                        }
                    }
                    catch
                    {
                        // Ignore scroll detection errors
                    }
                }
            }
            
            /// <summary>
            /// The placeholder is stored as the box's actual text. SendMessage compares the trimmed
            /// input against it to avoid sending the placeholder.
            /// </summary>
            private void InitializeTheme()
            {
                txtPergunta.Text = LanguageManager.GetInstance().InputPlaceholder; // Texto placeholder padrão
                txtPergunta.ForeColor = Color.FromArgb(55, 65, 81); // Gray-700 text
            }

            /// <summary>
            /// This writes the welcome message as a system message, so it goes through markdown and
            /// SQL processing like any agent reply.
            /// </summary>
            private void InitializeCustomComponent()
            {
                AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().WelcomeMessage, true);
                txtPergunta.Focus();
            }

            /// <summary>
            /// This only repeats InitializeAsync and reports the result; unlike the toggle handler,
            /// it does not open a WebSocket. isConnected is updated from the result, or set to
            /// false if an exception is thrown.
            /// </summary>
            private async void ReconnectAgent()
            {
                if (_agentManager == null)
                {
                    AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().AIManagerNotInitialized, true);
                    return;
                }

                try
                {
                    bool initialized = await _agentManager.InitializeAsync();
                    // isConnected is the flag SendMessage and ResetSendState check, so a failed
                    // reconnect leaves Send disabled after the current send finishes.
                    isConnected = initialized;

                    if (isConnected)
                    {
                        AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ConnectionEstablished, true);
                    }
                    else
                    {
                        AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ConnectionFailedTitle, true);
                    }
                }
                catch (Exception ex)
                {
                    isConnected = false;
                    AddChatMessage(LanguageManager.GetInstance().SystemName, $"❌ Erro: {ex.Message}{LanguageManager.GetInstance().ErrorSuffix}", true);
                }
            }

            /// <summary>
            /// When the toggle is checked, this asks the host for credentials, then initializes the
            /// manager, then opens the WebSocket; each failure unchecks the toggle and disables
            /// Send. When unchecked, it closes the WebSocket and always clears isConnected, even if
            /// the disconnect fails.
            /// </summary>
            private async void toggleButtonAgentes_CheckedChanged(object sender, EventArgs e)
            {
                if (toggleButtonAgentes.IsChecked)
                {
                    AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ActivatingArenaIntelligence, true);

                    try
                    {
                        // A null check is needed because the host may not have subscribed. If a
                        // subscribed handler throws, the exception lands in the catch below, which
                        // unchecks the toggle.
                        OnInitializeConection?.Invoke();

                        if (_agentManager == null)
                        {
                            AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().AIManagerNotInitialized, true);
                            // Without a manager there is nothing to connect, so the toggle is put
                            // back and Send stays disabled. This return also skips the final
                            // scroll.
                            toggleButtonAgentes.IsChecked = false;
                            btnEnviar.Enabled = false;
                            return;
                        }

                        // Initialize connection
                        bool initialized = await _agentManager.InitializeAsync();
                        // isConnected reflects only InitializeAsync. A failed WebSocket connection
                        // below does not clear it.
                        isConnected = initialized;

                        if (isConnected)
                        {
                            // Start WebSocket connection for real-time communication
                            bool websocketConnected = await _agentManager.ConnectWebSocketAsync();
                            
                            // When the WebSocket fails, no message is written, but Send is still
                            // enabled below because isConnected is already true.
                            if (websocketConnected)
                            {
                                AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ArenaIntelligenceActivatedWebSocket, true);
                            }
                            btnEnviar.Enabled = true;
                        }
                        else
                        {
                            // A false result from InitializeAsync reverts the toggle and Send
                            // button, as an exception does.
                            AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ConnectionFailedTitle, true);
                            toggleButtonAgentes.IsChecked = false;
                            btnEnviar.Enabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        AddChatMessage(LanguageManager.GetInstance().SystemName, $"❌ Erro: {ex.Message}{LanguageManager.GetInstance().ErrorSuffix}", true);
                        toggleButtonAgentes.IsChecked = false;
                        btnEnviar.Enabled = false;
                    }
                }
                else
                {
                    AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().DeactivatingArenaIntelligence, true);
                    
                    if (_agentManager != null)
                    {
                        try
                        {
                            // An error while disconnecting is reported in the log, and the state
                            // below is still reset.
                            await _agentManager.DisconnectWebSocketAsync();
                        }
                        catch (Exception ex)
                        {
                            AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().WebSocketDisconnectionError + ex.Message, true);
                        }
                    }

                    AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ConnectionClosed, true);
                    // Clearing the flag makes later sends go to the not-connected branch of
                    // SendMessage. The cached manager is kept for the next activation.
                    isConnected = false;
                    btnEnviar.Enabled = false;
                }

                // This keeps the latest status messages in view. Every path except the early
                // return for a missing manager reaches it.
                ScrollChatToEnd();
            }

            /// <summary>
            /// Putting the caret at the last character and scrolling to it is how a RichTextBox is
            /// scrolled to its end.
            /// </summary>
            private void ScrollChatToEnd()
            {
                txtChat.SelectionStart = txtChat.Text.Length;
                txtChat.ScrollToCaret();
            }

            /// <summary>
            /// This raises OnTransferirSql synchronously. If the host's handler throws, the
            /// exception becomes a generic error dialog instead of reaching the caller.
            /// </summary>
            public void TransferirSql(string asConteudo)
            {
                try
                {
                    OnTransferirSql?.Invoke(asConteudo);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageManager.GetInstance().TransferSqlError, LanguageManager.GetInstance().Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            /// <summary>
            /// Both credentials arrive AES-encrypted in Base64 and are decrypted with the class key
            /// before use; the workflow id is passed through as given. An existing manager is
            /// reused, and only its connection data is replaced.
            /// </summary>
            public void InitializeConetion(string asClientId, string asClientSecret, string asWorkFlowId)
            {
                try
                {
                    // Descriptografar credenciais antes de usar
                    string clientId = CriptografiaAES.descriptografarAESBase64(asClientId, SECRET_KEY, false);
                    // If either value fails to decrypt, the exception skips creating and
                    // configuring the manager, and the message is written to the chat log.
                    string clientSecret = CriptografiaAES.descriptografarAESBase64(asClientSecret, SECRET_KEY, false);
                    
                    // Inicializar AIAgentManager se ainda não foi inicializado
                    if (_agentManager == null)
                    {
                        _agentManager = new AIAgentManager();
                    }
                    
                    // This only stores the connection data. No network work happens until
                    // InitializeAsync is called from the toggle handler or ReconnectAgent.
                    _agentManager.InitializeConnection(clientId, clientSecret, asWorkFlowId);
                }
                catch (Exception ex)
                {
                    AddChatMessage(LanguageManager.GetInstance().SystemName, $"❌ Erro ao inicializar conexão: {ex.Message}", true);
                }
            }
        #endregion

        #region Private Methods

            /// <summary>
            /// SendMessage returns to this method at its first await. DoEvents then processes
            /// pending messages, so the user's line paints before the log scrolls to the end.
            /// </summary>
            private void btnEnviar_Click(object sender, EventArgs e)
            {
                SendMessage();
                Application.DoEvents();
                txtChat.SelectionStart = txtChat.Text.Length;
                txtChat.ScrollToCaret();
            }

            /// <summary>
            /// This validates the input and sets the busy state. It arms a 2-second timer for the
            /// cancel button, creates a new cancellation source, echoes the question, restores the
            /// placeholder and awaits the agent. Whatever happens, the busy state is cleared in the
            /// finally block.
            /// </summary>
            private async void SendMessage()
            {
                string message = txtPergunta.Text.Trim();
                // Empty input, input equal to the placeholder and a send already in progress are
                // all ignored silently. Only the focus returns to the box.
                if (string.IsNullOrEmpty(message) || isProcessing || message == LanguageManager.GetInstance().InputPlaceholder.Trim())
                {
                    txtPergunta.Focus();
                    return;
                }

                // When not connected, the method returns before the busy state is set, so Send and
                // the cancel button stay as they were.
                if (!isConnected)
                {
                    AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().NotConnectedCannotSend, true);
                    txtPergunta.Focus();
                    return;
                }

                // Impedir envio de novas mensagens
                isProcessing = true;
                // Disabling the button also triggers EnabledChanged, which repaints it in the
                // disabled colors.
                btnEnviar.Enabled = false;
                btnEnviar.Text = LanguageManager.GetInstance().SendingText;

                System.Windows.Forms.Timer timer = null;

                // Mostrar botão cancelar após 2 segundos APENAS se ainda estiver processando
                timer = new System.Windows.Forms.Timer();
                // The cancel button appears only for requests that take longer than 2 seconds. The
                // timer stops and disposes itself on its first tick, and shows the button only if
                // isProcessing is still true.
                timer.Interval = 2000;
                timer.Tick += (s, args) =>
                {
                    timer.Stop();
                    timer.Dispose();
                    if (isProcessing)
                    {
                        btnCancelar.Visible = true;
                        btnCancelar.BringToFront();
                    }
                };
                timer.Start();

                // Criar token de cancelamento
                _cancellationTokenSource?.Dispose();
                // A new source is created for each send; the previous one was disposed just
                // before. btnCancelar_Click cancels whichever source is current.
                _cancellationTokenSource = new CancellationTokenSource();

                try
                {
                    // Adicionar pergunta ao histórico
                    AddChatMessage(LanguageManager.GetInstance().YouName, message, false);
                    
                    // Restaurar placeholder
                    txtPergunta.Text = LanguageManager.GetInstance().InputPlaceholder;
                    txtPergunta.ForeColor = Color.FromArgb(55, 65, 81);

                    // The question was already echoed and the placeholder restored, so the input
                    // box is ready while the reply is awaited.
                    await ProcessMessageAsync(message, _cancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    // Se a requisição foi cancelada, não mostrar mensagem de erro
                }
                catch (Exception ex)
                {
                    string errorMessage = LanguageManager.GetInstance().SendErrorPrefix + ex.Message;
                    if (ex.InnerException != null)
                    {
                        errorMessage = errorMessage + LanguageManager.GetInstance().InnerErrorSeparator + ex.InnerException.Message;
                    }

                    // With the WinForms synchronization context, execution after the await resumes
                    // on the UI thread. The Invoke branch applies only when it does not.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() => AddChatMessage(LanguageManager.GetInstance().SystemName, errorMessage, true)));
                    }
                    else
                    {
                        AddChatMessage(LanguageManager.GetInstance().SystemName, errorMessage, true);
                    }

                    // The dialog shows the exception type, message and stack trace, while the chat
                    // log gets only the message and the inner message.
                    string errorDetails = LanguageManager.GetInstance().ErrorDetailsTypePrefix + ex.GetType().Name
                        + LanguageManager.GetInstance().ErrorDetailsMessageSeparator + ex.Message
                        + LanguageManager.GetInstance().ErrorDetailsStackSeparator + ex.StackTrace;

                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() => MessageBox.Show(errorDetails, LanguageManager.GetInstance().ErrorDetailsTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand)));
                    }
                    else
                    {
                        MessageBox.Show(errorDetails, LanguageManager.GetInstance().ErrorDetailsTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                finally
                {
                    // This runs after success, failure and cancellation alike, so the busy flag
                    // and the button label never stay in the sending state.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(ResetSendState));
                    }
                    else
                    {
                        ResetSendState();
                    }
                }
            }

            /// <summary>
            /// Send is re-enabled only while connected. The log is scrolled to the end. The caret
            /// goes to position 0 of the restored placeholder.
            /// </summary>
            private void ResetSendState()
            {
                isProcessing = false;
                btnEnviar.Enabled = isConnected;
                btnEnviar.Text = LanguageManager.GetInstance().SendText;
                btnCancelar.Visible = false;
                txtChat.SelectionStart = txtChat.Text.Length;
                txtChat.ScrollToCaret();
                txtPergunta.Focus();
                txtPergunta.Select(0, 0);
            }

            /// <summary>
            /// When connected, this writes a processing line, gives it 50 ms to paint and starts
            /// the progress bar. It then awaits the agent and swaps the processing line for the
            /// reply or the error text. Otherwise it tries to reconnect and either reports failure
            /// or calls itself again.
            /// </summary>
            private async Task ProcessMessageAsync(string message, CancellationToken cancellationToken = default(CancellationToken))
            {
                try
                {
                    // Usar WebSocket para comunicação em tempo real
                    if (isConnected && _agentManager != null)
                    {
                        // ReplaceLastMessage later removes everything from the last line that
                        // starts with ArenaIntelligenceTitle onward, then appends the reply.
                        AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ProcessingMessage, true);
                        ScrollChatToBottom();
                        
                        // Forçar renderização imediata da mensagem de processamento
                        txtChat.SelectionStart = txtChat.Text.Length;
                        txtChat.ScrollToCaret();
                        // Refresh forces a synchronous repaint, so the processing line is visible
                        // before the awaits below.
                        txtChat.Refresh();
                        
                        // Pequeno delay para garantir renderização
                        await Task.Delay(50, cancellationToken);
                        
                        StartPulsing();
                        
                        try
                        {
                            // The token is passed to the manager, so cancelling through
                            // btnCancelar_Click can end this await early.
                            string response = await _agentManager.ProcessUserMessageAsync(message, cancellationToken);
                            ReplaceLastMessage(response);
                        }
                        catch (Exception wsEx)
                        {
                            // Every failure here, including cancellation, is shown in place of the
                            // processing line rather than as a new error below it.
                            ReplaceLastMessage($"{LanguageManager.GetInstance().ProcessingError}{wsEx.Message}");
                        }
                        finally
                        {
                            // The progress bar is stopped whether the reply arrived or failed.
                            StopPulsing();
                        }
                    }
                    else
                    {
                        ReconnectAgent();

                        if (!isConnected || _agentManager == null)
                        {
                            AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().ConnectionFailedTitle, true);
                        }
                        else
                        {
                            await ProcessMessageAsync(message, cancellationToken);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parar animação em caso de erro
                    StopPulsing();
                    
                    // Mostrar erro em vez de fallback
                    string errorMessage = $"❌ Erro ao processar sua solicitação: {ex.Message}";
                    
                    // This is the only place errors from the reconnect path and from the
                    // pre-request steps reach the user. They are appended as a new system message.
                    AddChatMessage(LanguageManager.GetInstance().SystemName, errorMessage, true);
                }
            }

            /// <summary>
            /// Each tick advances the sweep and repaints the button. The guard makes ticks do
            /// nothing when the animation is off or the button is gone, and any exception is
            /// swallowed.
            /// </summary>
            private void LoadingTimer_Tick(object sender, EventArgs e)
            {
                // Atualizar progresso da animação do dots relacionado ao loading
                if (loadingTimer == null || !isLoading || btnEnviar == null)
                    return;

                try
                {
                    // Mesma suavidade do PaginaCarregamento: incremento 0.06f a cada tick
                    loadingProgress += 0.06f;
                    // For example, after 16 ticks the value is 0.96 and the bar is near the right;
                    // the 17th tick gives 1.02, so it wraps to 0 and the sweep restarts from the
                    // left.
                    if (loadingProgress > 1.0f) loadingProgress = 0f; // Reinicia o ciclo
                    // Invalidate only queues a repaint; btnEnviar_Paint reads loadingProgress when
                    // it draws.
                    btnEnviar.Invalidate(); // Redesenha o botão
                }
                catch
                {
                    // Ignorar erros durante animação
                }
            }

            /// <summary>
            /// Calls from other threads are reposted to the UI thread with BeginInvoke, which
            /// returns at once. The progress restarts at 0 and the timer starts only if it is not
            /// already running.
            /// </summary>
            private void StartPulsing()
            {
                try
                {
                    // Verificar se estamos na thread da UI
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new MethodInvoker(StartPulsing));
                        return;
                    }

                    if (loadingTimer == null || btnEnviar == null)
                        return;
                        
                    // Ativar animação de loading no botão
                    loadingProgress = 0f;
                    isLoading = true;
                    
                    btnEnviar.Invalidate();

                    // A second call while the animation runs resets the progress without starting
                    // the timer again.
                    if (!loadingTimer.Enabled)
                    {
                        loadingTimer.Start();
                    }
                }
                catch
                {
                    // Ignorar erros durante inicialização
                }
            }

            /// <summary>
            /// This mirrors StartPulsing. It stops the timer, clears the flag and progress, and
            /// invalidates the button so it repaints without the bar.
            /// </summary>
            private void StopPulsing()
            {
                try
                {
                    // Verificar se estamos na thread da UI
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new MethodInvoker(StopPulsing));
                        return;
                    }

                    if (loadingTimer != null && loadingTimer.Enabled)
                    {
                        loadingTimer.Stop();
                    }

                    // Desativar animação de loading
                    isLoading = false;
                    loadingProgress = 0f;
                    
                    // Redesenhar botão para voltar ao normal
                    if (btnEnviar != null)
                    {
                        btnEnviar.Invalidate();
                    }
                }
                catch
                {
                    // Ignorar erros durante parada
                }
            }

            /// <summary>
            /// Calls from other threads are passed to the UI thread with Invoke, which waits for
            /// them. Each message is laid out as a separating line break when the log is not empty,
            /// then a header with the sender and time, then the body, then a closing line break.
            /// </summary>
            private void AddChatMessage(string sender, string message, bool isSystemMessage = false)
            {
                if (txtChat.InvokeRequired)
                {
                    txtChat.Invoke(new Action<string, string, bool>(AddChatMessage), sender, message, isSystemMessage);
                    return;
                }

                // Adicionar quebra de linha antes da nova mensagem, exceto para a primeira
                if (txtChat.Text.Length > 0)
                {
                    // The very first message starts directly at the top, and every later one gets
                    // a line break before it.
                    AddTextWithFormat(LanguageManager.GetInstance().LineBreak, false);
                }
                
                // The time is the local clock formatted with the LanguageManager's pattern, so its
                // layout follows the chosen language.
                string timestamp = DateTime.Now.ToString(LanguageManager.GetInstance().TimestampFormat);
                
                if (isSystemMessage)
                {
                    // Formatar mensagens do sistema/agente da IA quando são parte da conversa
                    AddTextWithFormat(LanguageManager.GetInstance().SystemsPrefixWithAsterisk + sender + LanguageManager.GetInstance().TimestampSeparator + timestamp + LanguageManager.GetInstance().MessageSuffix, false, Color.Black);
                    
                    // Process message for SQL blocks
                    if (message.Contains(LanguageManager.GetInstance().SqlBlockMarker))
                    {
                        AddRealAIResponse(message);
                    }
                    else
                    {
                        // Process markdown for regular messages
                        string processedMessage = ProcessMarkdown(message);
                        // Without a marker, headers and stray markdown lines are removed first.
                        // ProcessMessageWithSql then finds no marker and appends the text in the
                        // default color.
                        ProcessMessageWithSql(processedMessage);
                    }
                }
                else
                {
                    // Formatar cabeçalho da mensagem do usuário
                    string userMessage = LanguageManager.GetInstance().UserPrefixWithSpaces + timestamp + LanguageManager.GetInstance().MessageSuffix;
                    AddTextWithFormat(userMessage, false, Color.Black);
                    // User text is appended as typed, with no markdown or SQL handling.
                    AddTextWithFormat(message, false);
                }

                AddTextWithFormat(LanguageManager.GetInstance().LineBreak, false);
            }

            /// <summary>
            /// This walks the message from marker to marker. Text outside a pair is appended in the
            /// default color, the text between a pair in blue, and an unmatched marker with
            /// everything after it in the default color. For example, with markers at 5 and 12,
            /// characters 0 to 4 are default, 7 to 11 are blue, and scanning resumes at 14.
            /// </summary>
            private void ProcessMessageWithSql(string message)
            {
                // Empty input appends nothing.
                if (string.IsNullOrEmpty(message)) return;

                int lastIndex = 0;
                while (lastIndex < message.Length)
                {
                    int startIndex = message.IndexOf(LanguageManager.GetInstance().SqlBlockMarker, lastIndex);
                    if (startIndex == -1)
                    {
                        // No more SQL blocks, add remaining text
                        string remainingText = message.Substring(lastIndex);
                        
                        AddTextWithFormat(remainingText);
                        break;
                    }

                    // Add text before SQL block
                    if (startIndex > lastIndex)
                    {
                        string textBefore = message.Substring(lastIndex, startIndex - lastIndex);
                        AddTextWithFormat(textBefore);
                    }

                    // Find end of SQL block
                    int endIndex = message.IndexOf(LanguageManager.GetInstance().SqlBlockMarker, startIndex + 2);
                    // An unclosed block is shown as plain text, including its marker, and ends the
                    // scan.
                    if (endIndex == -1)
                    {
                        // Incomplete SQL block, treat as regular text
                        string incompleteText = message.Substring(startIndex);
                        AddTextWithFormat(incompleteText);
                        break;
                    }

                    // Extract SQL content
                    string sqlContent = message.Substring(startIndex + 2, endIndex - startIndex - 2);
                    
                    // Add SQL block with light blue color (Tailwind blue-500)
                    AddTextWithFormat(sqlContent, false, Color.FromArgb(59, 130, 246));

                    // Scanning resumes two characters past the closing marker.
                    lastIndex = endIndex + 2;
                }
            }

            /// <summary>
            /// H4 header lines are removed before H3 ones. If one marker contains the other, this
            /// order keeps the longer marker from being matched only in part. Lines made only of
            /// bold markers are then dropped, and the surrounding whitespace is trimmed.
            /// </summary>
            private string ProcessMarkdown(string text)
            {
                if (string.IsNullOrEmpty(text)) return text;

                // Remove header markers (H4, H3)
                string result = text;
                
                // H4
                result = ProcessMarkdownPattern(result, LanguageManager.GetInstance().MarkdownH4);
                
                // H3  
                result = ProcessMarkdownPattern(result, LanguageManager.GetInstance().MarkdownH3);

                // Remove orphaned markdown markers that don't have closing pairs
                result = SanitizeOrphanedMarkdown(result);
                
                // Trimming removes leading and trailing whitespace and line breaks left where
                // lines were removed.
                return result.Trim();
            }

            /// <summary>
            /// The text is split on newline characters and joined again with the LanguageManager
            /// line break. Any carriage return stays at the end of its line, and the trimmed
            /// comparisons below ignore it.
            /// </summary>
            private string SanitizeOrphanedMarkdown(string text)
            {
                if (string.IsNullOrEmpty(text)) return text;

                // Split text into lines to preserve line breaks
                string[] lines = text.Split(new[] { '\n' }, StringSplitOptions.None);
                // Kept lines are stored in their original untrimmed form, so indentation is
                // preserved.
                List<string> sanitizedLines = new List<string>();

                foreach (string line in lines)
                {
                    // Any line that starts with a header marker, or that is only a bold marker,
                    // is dropped entirely, including its text and not only its markers.
                    string trimmedLine = line.Trim();
                    
                    // Skip lines that are just orphaned markdown markers
                    if (trimmedLine.StartsWith(LanguageManager.GetInstance().MarkdownH3) || 
                        trimmedLine.StartsWith(LanguageManager.GetInstance().MarkdownH4) ||
                        trimmedLine == LanguageManager.GetInstance().MarkdownBoldOpen || trimmedLine == LanguageManager.GetInstance().MarkdownBoldItalicClose ||
                        trimmedLine == LanguageManager.GetInstance().MarkdownBoldClose ||
                        trimmedLine == LanguageManager.GetInstance().MarkdownH4 || trimmedLine == LanguageManager.GetInstance().MarkdownH3)
                    {
                        continue; // Skip this orphaned line
                    }
                    
                    sanitizedLines.Add(line);
                }

                // No line break is added after the last kept line, so output that ends on a
                // dropped line does not end with a break.
                return string.Join(LanguageManager.GetInstance().LineBreak, sanitizedLines.ToArray());
            }

            /// <summary>
            /// Each occurrence of the pattern is removed together with the rest of its line and the
            /// following line break, and the result is trimmed after each removal. For example,
            /// Intro, line break, the H3 marker with a title, line break, Body becomes Intro, line
            /// break, Body. The loop ends because each pass removes at least one occurrence.
            /// </summary>
            private string ProcessMarkdownPattern(string text, string pattern)
            {
                if (string.IsNullOrEmpty(text) || !text.Contains(pattern)) return text;

                while (text.Contains(pattern))
                {
                    // IndexOf finds the first remaining occurrence each time, so the header lines
                    // are removed from the top down.
                    int startPos = text.IndexOf(pattern);
                    if (startPos == -1) break;

                    // Find end of the header (next line break)
                    int endPos = text.IndexOf(LanguageManager.GetInstance().LineBreak, startPos + pattern.Length);
                    // When no line break follows, the header is the last line. Everything from the
                    // marker onward is cut off and the loop ends.
                    if (endPos == -1)
                    {
                        // Header at end of text, just remove the pattern
                        text = text.Substring(0, startPos).Trim();
                        break;
                    }

                    // Remove the pattern and keep the rest
                    string beforeHeader = text.Substring(0, startPos);
                    // This skips the line break past the line-break index to resume after the
                    // header line.
                    string afterHeader = text.Substring(endPos + LanguageManager.GetInstance().LineBreak.Length); // Skip the line break
                    
                    // Trimming on each pass also removes the whitespace that a removed first line
                    // leaves at the start.
                    text = (beforeHeader + afterHeader).Trim();
                }

                return text;
            }

            /// <summary>
            /// The log is split on newlines and scanned from the end for a line starting with the
            /// title text. The text is rebuilt from the lines above it, and the new message is then
            /// appended as a system message. If no such line exists, or anything throws, the
            /// message is simply appended.
            /// </summary>
            private void ReplaceLastMessage(string message)
            {
                try
                {
                    string[] lines = txtChat.Text.Split('\n');
                    
                    // Localizar a última linha que começa com o título da IA
                    int removeFromIndex = -1;
                    // Scanning from the end means only the most recent matching line is replaced,
                    // not earlier messages with the same title.
                    for (int i = lines.Length - 1; i >= 0; i--)
                    {
                        if (lines[i].TrimStart().StartsWith(LanguageManager.GetInstance().ArenaIntelligenceTitle))
                        {
                            removeFromIndex = i;
                            break;
                        }
                    }
                    
                    // If no line matches, nothing is removed, and the reply appears below the
                    // existing text.
                    if (removeFromIndex >= 0)
                    {
                        // Manter apenas as linhas antes da mensagem do sistema
                        string[] linesToKeep = new string[removeFromIndex];
                        // This copies only the lines before the match, so the matched line and
                        // everything after it are discarded.
                        Array.Copy(lines, linesToKeep, removeFromIndex);
                        // Assigning Text replaces the log's whole contents with the kept lines.
                        txtChat.Text = string.Join(LanguageManager.GetInstance().LineBreak, linesToKeep);
                        
                        // Adicionar quebra de linha apenas se houver linhas
                        if (linesToKeep.Length > 0)
                        {
                            // This restores the separating break that AddChatMessage would
                            // otherwise not add; since the log is not empty, AddChatMessage adds
                            // its own break before the header as well.
                            txtChat.AppendText(LanguageManager.GetInstance().LineBreak);
                        }
                    }
                    
                    AddChatMessage(LanguageManager.GetInstance().SystemName, message, true);
                }
                catch
                {
                    // Se algo der errado, apenas adicionar a mensagem
                    AddChatMessage(LanguageManager.GetInstance().SystemName, message, true);
                }
            }

            /// <summary>
            /// Enter without Shift is routed to the same path as a click on Send. Shift+Enter is
            /// not handled here, so the multiline box keeps it.
            /// </summary>
            private void txtPergunta_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter && !e.Shift)
                {
                    e.Handled = true;
                    btnEnviar_Click(sender, e);
                }
            }

            /// <summary>
            /// This is the same as ScrollChatToEnd plus a synchronous Refresh, and errors are
            /// swallowed.
            /// </summary>
            private void ScrollChatToBottom()
            {
                try
                {
                    txtChat.SelectionStart = txtChat.Text.Length;
                    txtChat.ScrollToCaret();
                    txtChat.Refresh();
                }
                catch
                {
                    // Ignorar erros durante scroll
                }
            }
            #region SQL RichTextBox Methods
                /// <summary>
                /// The selection is collapsed at the end of the text and given the font and color,
                /// so AppendText inserts with that formatting. Both are then reset so later typing
                /// or appends start plain. Calls from other threads are passed to the UI thread
                /// with Invoke.
                /// </summary>
                private void AddTextWithFormat(string text, bool bold = false, Color? customColor = null)
                {
                    if (txtChat.InvokeRequired)
                    {
                        txtChat.Invoke(new Action<string, bool, Color?>(AddTextWithFormat), text, bold, customColor);
                        return;
                    }

                    // Move caret to the end
                    txtChat.SelectionStart = txtChat.Text.Length;
                    txtChat.SelectionLength = 0;
                    
                    // Set formatting for the new text
                    if (bold)
                    {
                        // Each call builds a new Font from the box's own family and size, so only
                        // the style changes.
                        txtChat.SelectionFont = new System.Drawing.Font(txtChat.Font.FontFamily, txtChat.Font.Size, System.Drawing.FontStyle.Bold);
                    }
                    else
                    {
                        txtChat.SelectionFont = new System.Drawing.Font(txtChat.Font.FontFamily, txtChat.Font.Size, System.Drawing.FontStyle.Regular);
                    }
                    
                    // Set color
                    if (customColor.HasValue)
                    {
                        // Without a custom color the text falls back to the default dark gray set
                        // below, which is also the reset color.
                        txtChat.SelectionColor = customColor.Value;
                    }
                    else
                    {
                        txtChat.SelectionColor = Color.FromArgb(55, 65, 81); // Tailwind gray-700 equivalent
                    }
                    
                    // Add the text
                    txtChat.AppendText(text);
                    
                    // Reset formatting back to normal for future text
                    txtChat.SelectionFont = new System.Drawing.Font(txtChat.Font.FontFamily, txtChat.Font.Size, System.Drawing.FontStyle.Regular);
                    // After the reset the selection is back to the default style, so a caller that
                    // passes no color gets plain gray text.
                    txtChat.SelectionColor = Color.FromArgb(55, 65, 81); // Reset to default
                }

                /// <summary>
                /// Text pieces are appended with the system prefix. Each SQL piece becomes a
                /// SqlRichTextBox placed at the current end of the log and recorded in
                /// sqlRichTextBoxes. Blank lines are then appended under it so later text starts
                /// below the overlay.
                /// </summary>
                private void AddRealAIResponse(string response)
                {
                    if (txtChat.InvokeRequired)
                    {
                        txtChat.Invoke(new Action<string>(AddRealAIResponse), response);
                        return;
                    }
                    
                    // Splitting on the marker makes the odd-indexed pieces hold SQL and the
                    // even-indexed pieces hold the text around it. Element 0 is always the text before the
                    // first marker. A response that ends with an unclosed marker still yields a
                    // final piece, which is treated as SQL.
                    string[] sqlBlocks = response.Split(new string[] { LanguageManager.GetInstance().SqlBlockMarker }, StringSplitOptions.None);
                    // The counter only increases when an overlay is actually created, so names are
                    // numbered from 1 with no gaps.
                    int sqlBoxCounter = 1;
                    
                    for (int i = 0; i < sqlBlocks.Length; i++)
                    {
                        // Agent prefixes are removed only from the text before the first marker,
                        // then the system prefix is added.
                        if (i == 0)
                        {
                            // First block is regular text
                            if (!string.IsNullOrWhiteSpace(sqlBlocks[i]))
                            {
                                string processedText = sqlBlocks[i].Trim();
                                // Remove emojis e prefixos do agente e sistema da IA
                                processedText = processedText.Replace(LanguageManager.GetInstance().AgentPrefixWithSpace, "").Replace(LanguageManager.GetInstance().AgentPrefixNoSpace, "").Replace(LanguageManager.GetInstance().AgentPrefixLowerCase, "");
                                ProcessMessageWithSql(LanguageManager.GetInstance().SystemsPrefixWithAsterisk + processedText + LanguageManager.GetInstance().LineBreak);
                            }
                        }
                        else if (i % 2 == 0)
                        {
                            // Text between SQL blocks is regular text
                            if (!string.IsNullOrWhiteSpace(sqlBlocks[i]))
                            {
                                // Text between two SQL pieces is trimmed and prefixed, and pieces
                                // that are only whitespace are skipped.
                                ProcessMessageWithSql(LanguageManager.GetInstance().SystemsPrefixWithAsterisk + sqlBlocks[i].Trim() + LanguageManager.GetInstance().LineBreak);
                            }
                        }
                        else
                        {
                            // Check if this block starts with SQL code followed by potential text
                            var parts = sqlBlocks[i].Split(new string[] { LanguageManager.GetInstance().SqlBlockMarker }, 2, StringSplitOptions.None);
                            
                            if (parts.Length >= 1)
                            {
                                // SQL part
                                string sqlPart = parts[0].Trim();
                                // Blank SQL pieces create no control and add no spacing.
                                if (!string.IsNullOrWhiteSpace(sqlPart))
                                {
                                    // Get current text position before adding SQL RichTextBox
                                    int currentLength = txtChat.Text.Length;
                                    
                                    // Create SQL RichTextBox control
                                    var sqlControl = new SqlRichTextBox();
                                    // The SQL is set before ConfigureLayout, so the layout is
                                    // computed for the actual code.
                                    sqlControl.SetSqlCode(sqlPart);
                                    sqlControl.ConfigureLayout(txtChat.Width);
                                    // Names follow the LanguageManager prefix plus the counter,
                                    // for example the prefix followed by 1, then 2.
                                    sqlControl.Name = LanguageManager.GetInstance().SqlRichTextBoxNamePrefix + sqlBoxCounter.ToString();
                                    
                                    // Position the control and track it in our list
                                    var container = txtChat.Parent;
                                    if (container != null)
                                    {
                                        // Add SQL control with natural size and padding
                                        int sqlX = txtChat.Location.X + 15;
                                        // The overlay is placed 5 pixels below the point where the
                                        // text currently ends and 15 pixels in from the chat box's
                                        // left edge. Both offsets are relative to the parent
                                        // panel, which is why the chat box's location is added.
                                        int sqlY = txtChat.Location.Y + txtChat.GetPositionFromCharIndex(currentLength).Y + 5;
                                        sqlControl.Location = new Point(sqlX, sqlY);
                                        
                                        // Apply color theme after configuring layout
                                        sqlControl.BackColor = Color.FromArgb(240, 253, 244); // Light green like HTML
                                        sqlControl.ForeColor = Color.FromArgb(51, 65, 85); // Dark slate
                                        
                                        sqlControl.Visible = true;
                                        sqlControl.Enabled = true;
                                        
                                        // The overlay belongs to the chat panel, not to txtChat.
                                        // BringToFront draws it above the chat box, which it
                                        // covers.
                                        container.Controls.Add(sqlControl);
                                        sqlControl.BringToFront();
                                        
                                        // The character index is stored so UpdateSqlPositions can
                                        // place the overlay again whenever the text scrolls or
                                        // rewraps.
                                        sqlRichTextBoxes.Add(new SqlRichTextBoxInfo {
                                            Control = sqlControl,
                                            TextPosition = currentLength,
                                            LastY = sqlY
                                        });
                                    }
                                    
                                    // Add line breaks based on actual SQL control height (dynamic spacing)
                                    int sqlHeight = Math.Max(2, sqlControl.Height / 18 + 2);
                                    // This reserves roughly one line per 18 pixels of overlay
                                    // height plus 2. For example, a 90-pixel control gets 90 / 18
                                    // + 2 = 7 line breaks, and a 10-pixel one gets 0 + 2 = 2.
                                    string lineBreaks = new string('\n', sqlHeight);
                                    txtChat.AppendText(lineBreaks);
                                    sqlBoxCounter++;
                                }
                                
                                // Any text after the SQL block is regular text
                                if (parts.Length > 1 && !string.IsNullOrWhiteSpace(parts[1]))
                                {
                                    ProcessMessageWithSql(LanguageManager.GetInstance().SystemsPrefixWithAsterisk + parts[1].Trim() + LanguageManager.GetInstance().LineBreak);
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Each live overlay is moved to the current client position of its stored
                /// character index, with the same 15- and 5-pixel offsets used when it was created.
                /// Layout of the parent is suspended during the loop.
                /// </summary>
                private void UpdateSqlPositions()
                {
                    var container = txtChat.Parent;
                    
                    // Suspend layout for better performance and prevent excessive redraws
                    if (container != null) container.SuspendLayout();
                    
                    try
                    {
                        foreach (var sqlInfo in sqlRichTextBoxes)
                        {
                            if (sqlInfo.Control != null && !sqlInfo.Control.IsDisposed)
                            {
                                // When the stored character has scrolled out of view, its Y is
                                // negative or past the bottom, and the overlay follows it
                                // off-screen.
                                var pos = txtChat.GetPositionFromCharIndex(sqlInfo.TextPosition);
                                int newX = txtChat.Location.X + 15;
                                int newY = txtChat.Location.Y + pos.Y + 5;
                                
                                // Only update if position has actually changed (minimize updates)
                                if (sqlInfo.Control.Location.Y != newY)
                                {
                                    // X never changes after creation, so only a change in Y
                                    // triggers a move.
                                    sqlInfo.Control.Location = new Point(newX, newY);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // ResumeLayout(false) does not force an immediate layout pass; the moved
                        // controls have already repainted themselves.
                        if (container != null) container.ResumeLayout(false);
                    }
                }
            #endregion
            #region Handlers
                /// <summary>
                /// The whole button face is drawn here: background, centered label and, while
                /// loading, two bars near the bottom edge. For example, a 75 by 48 button gives a
                /// sweep range of 75 - 60 = 15. At progress 0.48 the main bar starts at x 7, the
                /// small bar at 7 + 30 - 10 = 27, and both sit at y 48 - 3 - 2 = 43.
                /// </summary>
                private void btnEnviar_Paint(object sender, PaintEventArgs e)
                {
                    Button btn = sender as Button;
                    if (btn == null) return;
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    Color backColor, textColor;
                    
                    // Colors depend only on Enabled, which is why EnabledChanged triggers a
                    // repaint.
                    if (btn.Enabled)
                    {
                        backColor = Color.FromArgb(59, 130, 246); // Azul normal
                        textColor = Color.White;
                    }
                    else
                    {
                        backColor = Color.FromArgb(120, 160, 200); // Azul desabilitado
                        textColor = Color.FromArgb(220, 220, 220);
                    }

                    // Desenhar fundo do botão
                    using (var bgBrush = new SolidBrush(backColor))
                    {
                        e.Graphics.FillRectangle(bgBrush, 0, 0, btn.Width, btn.Height);
                    }

                    using (var brush = new SolidBrush(textColor))
                    {
                        StringFormat format = new StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        };
                        // The label is centered in the full button rectangle, so the text set by
                        // SendMessage and ResetSendState is drawn here.
                        e.Graphics.DrawString(btn.Text, btn.Font, brush, new RectangleF(0, 0, btn.Width, btn.Height), format);
                    }

                    // Dots crescendo/encolhendo como PaginaCarregamento (SEM oscilação)
                    if (isLoading)
                    {
                        // Tamanho fixo por dot (ajustado para botões menores)
                        int progressThickness = 3; // Altura das dots
                        int progressWidth = 60; // Tamanho fixo por dot
                        int progressY = btn.Height - progressThickness - 2; // Posição na parte inferior
                        
                        // Padrão de 2 dots que crescem/encolhem COMO PaginaCarregamento (sem oscilação lateral)
                        int totalWidth = btn.Width - progressWidth;
                        // The main bar's left edge moves from 0 to the button width minus 60 as
                        // progress goes from 0 to 1.
                        int progressX1 = (int)(loadingProgress * totalWidth);
                        
                        // Dot 1 - crescendo/encolhendo (SEM movimento lateral)
                        using (var gradient1 = new LinearGradientBrush(
                            new Rectangle(progressX1, progressY, progressWidth, progressThickness),
                            Color.FromArgb(100, Color.White),
                            Color.White,
                            LinearGradientMode.Horizontal))
                        {
                            e.Graphics.FillRectangle(gradient1, progressX1, progressY, progressWidth, progressThickness);
                        }

                        // Dot 2 - aparecendo durante o encolhimento (simétrico) SEM movimento lateral
                        int dotSize = 20;
                        // The small bar is centered on the main one: half the main bar's width
                        // minus half its own 20 pixels.
                        int progressX2 = progressX1 + progressWidth / 2 - dotSize / 2; // Posição baseada no dot 1
                        using (var gradient2 = new LinearGradientBrush(
                            new Rectangle(progressX2, progressY, dotSize, progressThickness),
                            Color.Transparent,
                            Color.FromArgb(150, Color.White),
                            LinearGradientMode.Horizontal))
                        {
                            e.Graphics.FillRectangle(gradient2, progressX2, progressY, dotSize, progressThickness);
                        }
                    }
                }

                /// <summary>
                /// Without this repaint, the custom colors would not change when the enabled state
                /// changes.
                /// </summary>
                private void btnEnviar_EnabledChanged(object sender, EventArgs e)
                {
                    if (btnEnviar != null)
                    {
                        btnEnviar.Invalidate();
                    }
                }
                
                /// <summary>
                /// Each paint turns the button into a circle of diameter equal to its shorter side
                /// minus 4, centered, and draws a gray stop square in the middle. For the
                /// designer's 30 by 42 button the diameter is 26, the circle starts at x 2, y 8,
                /// and the square covers 12 to 18 by 18 to 24.
                /// </summary>
                private void btnCancelar_Paint(object sender, PaintEventArgs e)
                {
                    Button btn = sender as Button;
                    if (btn == null) return;
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    // Ajustar o tamanho do botão acompanhando seu conteúdo
                    int diameter = Math.Min(btn.Width, btn.Height) - 4;
                    int x = (btn.Width - diameter) / 2;
                    int y = (btn.Height - diameter) / 2;

                    // Definir região do botão como um círculo
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(x, y, diameter, diameter);
                    // The region clips clicks and painting to the circle, so the corners outside
                    // it are neither drawn nor clickable.
                    btn.Region = new Region(path);

                    // Desenhar o fundo circular
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(248, 248, 248))) // whitesmoke
                    {
                        e.Graphics.FillEllipse(brush, x, y, diameter, diameter);
                    }

                    // Desenhar borda do círculo
                    using (Pen pen = new Pen(Color.FromArgb(180, 180, 180), 1f))
                    {
                        // The border is inset by one pixel so the region's edge does not cut it
                        // off.
                        e.Graphics.DrawEllipse(pen, x + 1, y + 1, diameter - 2, diameter - 2);
                    }

                    // Desenhar apenas o quadrado (sem ícone)
                    int centerX = btn.Width / 2;
                    int centerY = btn.Height / 2;
                    int squareSize = 6;
                    
                    // Quadrado cinza
                    using (SolidBrush squareBrush = new SolidBrush(Color.FromArgb(160, 160, 160))) // Cinza
                    {
                        Rectangle squareRect = new Rectangle(centerX - squareSize / 2, centerY - squareSize / 2, squareSize, squareSize);
                        e.Graphics.FillRectangle(squareBrush, squareRect);
                    }
                    
                    // Region copies the path's shape when it is built, so the path can be disposed
                    // after drawing.
                    path.Dispose();
                }

                /// <summary>
                /// This runs at most once per request, because a token that is already cancelled
                /// skips the block. The UI is reset here without waiting for the request to finish;
                /// ResetSendState later repeats the same reset in SendMessage's finally block.
                /// </summary>
                private void btnCancelar_Click(object sender, EventArgs e)
                {
                    if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        _cancellationTokenSource.Cancel();
                        AddChatMessage(LanguageManager.GetInstance().SystemName, LanguageManager.GetInstance().RequestCancelledByUser, true);
                        // Clearing the flag at once lets the user send again even before the
                        // cancelled await has finished.
                        isProcessing = false;
                        btnEnviar.Enabled = isConnected;
                        btnEnviar.Text = LanguageManager.GetInstance().SendText;
                        btnCancelar.Visible = false;
                        txtPergunta.Focus();
                    }
                }
            #endregion
        #endregion

        #region SqlRichTextBoxInfo
            /// <summary>
            /// Links each SQL overlay control to the character index in txtChat it is anchored to,
            /// so positions can be recomputed after scrolling and resizing.
            /// </summary>
            private class SqlRichTextBoxInfo
            {
                public SqlRichTextBox Control { get; set; }
                /// <summary>
                /// This is the log length just before the overlay's spacing lines were appended,
                /// which marks the start of the area reserved for the overlay.
                /// </summary>
                public int TextPosition { get; set; }
                /// <summary>
                /// This holds the Y coordinate the overlay had when it was created.
                /// </summary>
                public int LastY { get; set; }
            }
        #endregion
    }
}
