namespace atendimento {
    partial class w_main {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(w_main));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.dataGridViewDefault = new System.Windows.Forms.DataGridView();
            this.tipo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.quantidade_registros = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Detalhes = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Tabela = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbDynamic = new System.Windows.Forms.TabPage();
            this.TabControlHistory = new System.Windows.Forms.TabControl();
            this.tabCommunication = new System.Windows.Forms.TabPage();
            this.dgvCommunication = new System.Windows.Forms.DataGridView();
            this.DateTimeLog = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabHistory = new System.Windows.Forms.TabPage();
            this.cbProxyConfiguration = new System.Windows.Forms.CheckBox();
            this.txtProxyPass = new System.Windows.Forms.TextBox();
            this.txtProxyUser = new System.Windows.Forms.TextBox();
            this.txtProxyPort = new System.Windows.Forms.TextBox();
            this.tcControle = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.groupBox_esocial = new System.Windows.Forms.GroupBox();
            this.button_esocial = new System.Windows.Forms.Button();
            this.textBox_esocial = new System.Windows.Forms.TextBox();
            this.checkBox_esocial = new System.Windows.Forms.CheckBox();
            this.label_esocial = new System.Windows.Forms.Label();
            this.gbGeneralConnection = new System.Windows.Forms.GroupBox();
            this.cbConnectionName = new System.Windows.Forms.ComboBox();
            this.lblConnectionName = new System.Windows.Forms.Label();
            this.tabStarting = new System.Windows.Forms.TabPage();
            this.gbStartingStartStop = new System.Windows.Forms.GroupBox();
            this.btnServiceStop = new System.Windows.Forms.Button();
            this.btnServiceStart = new System.Windows.Forms.Button();
            this.gbStartingType = new System.Windows.Forms.GroupBox();
            this.rbTypeManual = new System.Windows.Forms.RadioButton();
            this.rbTypeAutomatic = new System.Windows.Forms.RadioButton();
            this.tabInternetConnection = new System.Windows.Forms.TabPage();
            this.gbConfiguracaoProxy = new System.Windows.Forms.GroupBox();
            this.txtProxyAddress = new System.Windows.Forms.TextBox();
            this.lblProxyPass = new System.Windows.Forms.Label();
            this.lblProxyUser = new System.Windows.Forms.Label();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.lblProxyAddress = new System.Windows.Forms.Label();
            this.tabErrors = new System.Windows.Forms.TabPage();
            this.dgvGroupsErrors = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CODIGO = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tcCommunicationsErrors = new System.Windows.Forms.TabControl();
            this.tabCommunicationsErros = new System.Windows.Forms.TabPage();
            this.txtCommunicationError = new System.Windows.Forms.RichTextBox();
            this.tabItemsErros = new System.Windows.Forms.TabPage();
            this.dgvItems = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemHidden = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.folderBrowserDialog_esocial = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDefault)).BeginInit();
            this.tbDynamic.SuspendLayout();
            this.TabControlHistory.SuspendLayout();
            this.tabCommunication.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCommunication)).BeginInit();
            this.tabHistory.SuspendLayout();
            this.tcControle.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox_esocial.SuspendLayout();
            this.gbGeneralConnection.SuspendLayout();
            this.tabStarting.SuspendLayout();
            this.gbStartingStartStop.SuspendLayout();
            this.gbStartingType.SuspendLayout();
            this.tabInternetConnection.SuspendLayout();
            this.gbConfiguracaoProxy.SuspendLayout();
            this.tabErrors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroupsErrors)).BeginInit();
            this.tcCommunicationsErrors.SuspendLayout();
            this.tabCommunicationsErros.SuspendLayout();
            this.tabItemsErros.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).BeginInit();
            this.SuspendLayout();
            // 
            // trayIcon
            // 
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "Agente de Comunicação.";
            this.trayIcon.DoubleClick += new System.EventHandler(this.trayIcon_DoubleClick);
            // 
            // btnFinish
            // 
            this.btnFinish.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFinish.Location = new System.Drawing.Point(743, 75);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(108, 25);
            this.btnFinish.TabIndex = 9;
            this.btnFinish.Text = "Encerrar";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(743, 45);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(108, 25);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(743, 15);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(108, 25);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Gravar";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // dataGridViewDefault
            // 
            this.dataGridViewDefault.AllowUserToAddRows = false;
            this.dataGridViewDefault.AllowUserToDeleteRows = false;
            this.dataGridViewDefault.AllowUserToResizeColumns = false;
            this.dataGridViewDefault.AllowUserToResizeRows = false;
            this.dataGridViewDefault.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewDefault.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewDefault.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewDefault.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.tipo,
            this.quantidade_registros,
            this.Detalhes,
            this.Tabela});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewDefault.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewDefault.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewDefault.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewDefault.Name = "dataGridViewDefault";
            this.dataGridViewDefault.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewDefault.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewDefault.RowHeadersVisible = false;
            this.dataGridViewDefault.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewDefault.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dataGridViewDefault.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewDefault.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDefault.Size = new System.Drawing.Size(673, 367);
            this.dataGridViewDefault.TabIndex = 2;
            this.dataGridViewDefault.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewDefault_CellContentClick);
            // 
            // tipo
            // 
            this.tipo.DataPropertyName = "tipo";
            this.tipo.HeaderText = "Tipo";
            this.tipo.Name = "tipo";
            this.tipo.ReadOnly = true;
            this.tipo.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.tipo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tipo.Width = 350;
            // 
            // quantidade_registros
            // 
            this.quantidade_registros.DataPropertyName = "quantidade_registros";
            this.quantidade_registros.HeaderText = "Quantidade de registros enviados";
            this.quantidade_registros.Name = "quantidade_registros";
            this.quantidade_registros.ReadOnly = true;
            this.quantidade_registros.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.quantidade_registros.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.quantidade_registros.Width = 210;
            // 
            // Detalhes
            // 
            this.Detalhes.DataPropertyName = "DETALHE";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.Format = "...";
            dataGridViewCellStyle4.NullValue = "...";
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.Detalhes.DefaultCellStyle = dataGridViewCellStyle4;
            this.Detalhes.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Detalhes.HeaderText = "Detalhes";
            this.Detalhes.MinimumWidth = 10;
            this.Detalhes.Name = "Detalhes";
            this.Detalhes.ReadOnly = true;
            this.Detalhes.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Detalhes.Text = "...";
            this.Detalhes.UseColumnTextForButtonValue = true;
            this.Detalhes.Width = 80;
            // 
            // Tabela
            // 
            this.Tabela.DataPropertyName = "CODIGO";
            this.Tabela.HeaderText = "Tabela";
            this.Tabela.Name = "Tabela";
            this.Tabela.ReadOnly = true;
            this.Tabela.Visible = false;
            // 
            // tbDynamic
            // 
            this.tbDynamic.BackColor = System.Drawing.Color.Transparent;
            this.tbDynamic.Controls.Add(this.dataGridViewDefault);
            this.tbDynamic.Location = new System.Drawing.Point(4, 22);
            this.tbDynamic.Name = "tbDynamic";
            this.tbDynamic.Padding = new System.Windows.Forms.Padding(3);
            this.tbDynamic.Size = new System.Drawing.Size(679, 373);
            this.tbDynamic.TabIndex = 0;
            this.tbDynamic.Text = "Dinâmico";
            // 
            // TabControlHistory
            // 
            this.TabControlHistory.Controls.Add(this.tbDynamic);
            this.TabControlHistory.Controls.Add(this.tabCommunication);
            this.TabControlHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabControlHistory.Location = new System.Drawing.Point(10, 10);
            this.TabControlHistory.Name = "TabControlHistory";
            this.TabControlHistory.Padding = new System.Drawing.Point(7, 3);
            this.TabControlHistory.SelectedIndex = 0;
            this.TabControlHistory.Size = new System.Drawing.Size(687, 399);
            this.TabControlHistory.TabIndex = 0;
            this.TabControlHistory.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.TabControlHistory_DrawItem);
            this.TabControlHistory.SelectedIndexChanged += new System.EventHandler(this.TabControlHistory_SelectedIndexChanged);
            // 
            // tabCommunication
            // 
            this.tabCommunication.BackColor = System.Drawing.Color.Transparent;
            this.tabCommunication.Controls.Add(this.dgvCommunication);
            this.tabCommunication.Location = new System.Drawing.Point(4, 22);
            this.tabCommunication.Name = "tabCommunication";
            this.tabCommunication.Padding = new System.Windows.Forms.Padding(3);
            this.tabCommunication.Size = new System.Drawing.Size(679, 373);
            this.tabCommunication.TabIndex = 1;
            this.tabCommunication.Text = "tabCommunication";
            this.tabCommunication.Enter += new System.EventHandler(this.tabCommunication_Enter);
            // 
            // dgvCommunication
            // 
            this.dgvCommunication.AllowUserToAddRows = false;
            this.dgvCommunication.AllowUserToDeleteRows = false;
            this.dgvCommunication.AllowUserToResizeColumns = false;
            this.dgvCommunication.AllowUserToResizeRows = false;
            this.dgvCommunication.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvCommunication.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgvCommunication.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvCommunication.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DateTimeLog,
            this.dataGridViewTextBoxColumn2});
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.NullValue = null;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvCommunication.DefaultCellStyle = dataGridViewCellStyle6;
            this.dgvCommunication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCommunication.Location = new System.Drawing.Point(3, 3);
            this.dgvCommunication.MultiSelect = false;
            this.dgvCommunication.Name = "dgvCommunication";
            this.dgvCommunication.ReadOnly = true;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvCommunication.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgvCommunication.RowHeadersVisible = false;
            this.dgvCommunication.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvCommunication.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvCommunication.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvCommunication.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCommunication.Size = new System.Drawing.Size(673, 367);
            this.dgvCommunication.TabIndex = 3;
            // 
            // DateTimeLog
            // 
            this.DateTimeLog.DataPropertyName = "DateTimeLog";
            dataGridViewCellStyle8.NullValue = null;
            this.DateTimeLog.DefaultCellStyle = dataGridViewCellStyle8;
            this.DateTimeLog.HeaderText = "Data e hora";
            this.DateTimeLog.Name = "DateTimeLog";
            this.DateTimeLog.ReadOnly = true;
            this.DateTimeLog.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DateTimeLog.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DateTimeLog.Width = 160;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "situation";
            this.dataGridViewTextBoxColumn2.HeaderText = "Situação";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.dataGridViewTextBoxColumn2.Width = 480;
            // 
            // tabHistory
            // 
            this.tabHistory.BackColor = System.Drawing.Color.Transparent;
            this.tabHistory.Controls.Add(this.TabControlHistory);
            this.tabHistory.Location = new System.Drawing.Point(4, 22);
            this.tabHistory.Margin = new System.Windows.Forms.Padding(6);
            this.tabHistory.Name = "tabHistory";
            this.tabHistory.Padding = new System.Windows.Forms.Padding(10);
            this.tabHistory.Size = new System.Drawing.Size(707, 419);
            this.tabHistory.TabIndex = 3;
            this.tabHistory.Text = "  Histórico  ";
            this.tabHistory.Enter += new System.EventHandler(this.tabHistory_Enter);
            // 
            // cbProxyConfiguration
            // 
            this.cbProxyConfiguration.AutoSize = true;
            this.cbProxyConfiguration.BackColor = System.Drawing.SystemColors.Control;
            this.cbProxyConfiguration.Location = new System.Drawing.Point(12, -1);
            this.cbProxyConfiguration.Name = "cbProxyConfiguration";
            this.cbProxyConfiguration.Size = new System.Drawing.Size(118, 17);
            this.cbProxyConfiguration.TabIndex = 1;
            this.cbProxyConfiguration.Text = "Configuração Proxy";
            this.cbProxyConfiguration.UseVisualStyleBackColor = false;
            this.cbProxyConfiguration.CheckedChanged += new System.EventHandler(this.cbProxyConfiguration_CheckedChanged);
            this.cbProxyConfiguration.CheckStateChanged += new System.EventHandler(this.cbProxyConfiguration_CheckStateChanged);
            // 
            // txtProxyPass
            // 
            this.txtProxyPass.Location = new System.Drawing.Point(77, 104);
            this.txtProxyPass.Name = "txtProxyPass";
            this.txtProxyPass.PasswordChar = '*';
            this.txtProxyPass.Size = new System.Drawing.Size(184, 20);
            this.txtProxyPass.TabIndex = 7;
            this.txtProxyPass.TextChanged += new System.EventHandler(this.txtProxyPass_TextChanged);
            // 
            // txtProxyUser
            // 
            this.txtProxyUser.Location = new System.Drawing.Point(77, 78);
            this.txtProxyUser.Name = "txtProxyUser";
            this.txtProxyUser.Size = new System.Drawing.Size(184, 20);
            this.txtProxyUser.TabIndex = 6;
            this.txtProxyUser.TextChanged += new System.EventHandler(this.txtProxyUser_TextChanged);
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.Location = new System.Drawing.Point(77, 52);
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new System.Drawing.Size(95, 20);
            this.txtProxyPort.TabIndex = 5;
            this.txtProxyPort.TextChanged += new System.EventHandler(this.txtProxyPort_TextChanged);
            // 
            // tcControle
            // 
            this.tcControle.Controls.Add(this.tabGeneral);
            this.tcControle.Controls.Add(this.tabStarting);
            this.tcControle.Controls.Add(this.tabInternetConnection);
            this.tcControle.Controls.Add(this.tabHistory);
            this.tcControle.Controls.Add(this.tabErrors);
            this.tcControle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tcControle.Location = new System.Drawing.Point(11, 14);
            this.tcControle.Name = "tcControle";
            this.tcControle.SelectedIndex = 0;
            this.tcControle.Size = new System.Drawing.Size(715, 445);
            this.tcControle.TabIndex = 6;
            this.tcControle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tcControle_DrawItem);
            this.tcControle.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tcControle_Selecting);
            // 
            // tabGeneral
            // 
            this.tabGeneral.BackColor = System.Drawing.Color.Transparent;
            this.tabGeneral.Controls.Add(this.groupBox_esocial);
            this.tabGeneral.Controls.Add(this.gbGeneralConnection);
            this.tabGeneral.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(707, 419);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "   Geral  ";
            // 
            // groupBox_esocial
            // 
            this.groupBox_esocial.Controls.Add(this.button_esocial);
            this.groupBox_esocial.Controls.Add(this.textBox_esocial);
            this.groupBox_esocial.Controls.Add(this.checkBox_esocial);
            this.groupBox_esocial.Controls.Add(this.label_esocial);
            this.groupBox_esocial.Location = new System.Drawing.Point(8, 92);
            this.groupBox_esocial.Name = "groupBox_esocial";
            this.groupBox_esocial.Size = new System.Drawing.Size(476, 75);
            this.groupBox_esocial.TabIndex = 2;
            this.groupBox_esocial.TabStop = false;
            this.groupBox_esocial.Text = "                                                    ";
            // 
            // button_esocial
            // 
            this.button_esocial.Location = new System.Drawing.Point(411, 28);
            this.button_esocial.Name = "button_esocial";
            this.button_esocial.Size = new System.Drawing.Size(29, 23);
            this.button_esocial.TabIndex = 4;
            this.button_esocial.Text = "...";
            this.button_esocial.UseVisualStyleBackColor = true;
            this.button_esocial.Click += new System.EventHandler(this.button_esocial_Click);
            // 
            // textBox_esocial
            // 
            this.textBox_esocial.Location = new System.Drawing.Point(89, 30);
            this.textBox_esocial.Name = "textBox_esocial";
            this.textBox_esocial.Size = new System.Drawing.Size(316, 20);
            this.textBox_esocial.TabIndex = 3;
            this.textBox_esocial.TextChanged += new System.EventHandler(this.textBox_esocial_TextChanged);
            // 
            // checkBox_esocial
            // 
            this.checkBox_esocial.AutoSize = true;
            this.checkBox_esocial.Location = new System.Drawing.Point(12, -1);
            this.checkBox_esocial.Name = "checkBox_esocial";
            this.checkBox_esocial.Size = new System.Drawing.Size(159, 17);
            this.checkBox_esocial.TabIndex = 2;
            this.checkBox_esocial.Text = "Exportar eventos do eSocial";
            this.checkBox_esocial.UseVisualStyleBackColor = true;
            this.checkBox_esocial.CheckedChanged += new System.EventHandler(this.checkBox_esocial_CheckedChanged);
            // 
            // label_esocial
            // 
            this.label_esocial.AutoSize = true;
            this.label_esocial.Location = new System.Drawing.Point(9, 33);
            this.label_esocial.Name = "label_esocial";
            this.label_esocial.Size = new System.Drawing.Size(74, 13);
            this.label_esocial.TabIndex = 0;
            this.label_esocial.Text = "Pasta destino:";
            // 
            // gbGeneralConnection
            // 
            this.gbGeneralConnection.Controls.Add(this.cbConnectionName);
            this.gbGeneralConnection.Controls.Add(this.lblConnectionName);
            this.gbGeneralConnection.Location = new System.Drawing.Point(8, 6);
            this.gbGeneralConnection.Name = "gbGeneralConnection";
            this.gbGeneralConnection.Size = new System.Drawing.Size(476, 75);
            this.gbGeneralConnection.TabIndex = 0;
            this.gbGeneralConnection.TabStop = false;
            this.gbGeneralConnection.Text = " Conexão do banco de dados ";
            // 
            // cbConnectionName
            // 
            this.cbConnectionName.AutoCompleteCustomSource.AddRange(new string[] {
            "srvexemplo"});
            this.cbConnectionName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnectionName.FormattingEnabled = true;
            this.cbConnectionName.Items.AddRange(new object[] {
            "srvexemplo"});
            this.cbConnectionName.Location = new System.Drawing.Point(117, 30);
            this.cbConnectionName.Name = "cbConnectionName";
            this.cbConnectionName.Size = new System.Drawing.Size(157, 21);
            this.cbConnectionName.Sorted = true;
            this.cbConnectionName.TabIndex = 1;
            this.cbConnectionName.SelectedIndexChanged += new System.EventHandler(this.cbConnectionName_SelectedIndexChanged);
            // 
            // lblConnectionName
            // 
            this.lblConnectionName.AutoSize = true;
            this.lblConnectionName.Location = new System.Drawing.Point(9, 33);
            this.lblConnectionName.Name = "lblConnectionName";
            this.lblConnectionName.Size = new System.Drawing.Size(97, 13);
            this.lblConnectionName.TabIndex = 0;
            this.lblConnectionName.Text = "Nome da conexão:";
            // 
            // tabStarting
            // 
            this.tabStarting.BackColor = System.Drawing.Color.Transparent;
            this.tabStarting.Controls.Add(this.gbStartingStartStop);
            this.tabStarting.Controls.Add(this.gbStartingType);
            this.tabStarting.Location = new System.Drawing.Point(4, 22);
            this.tabStarting.Name = "tabStarting";
            this.tabStarting.Padding = new System.Windows.Forms.Padding(3);
            this.tabStarting.Size = new System.Drawing.Size(707, 419);
            this.tabStarting.TabIndex = 1;
            this.tabStarting.Text = "  Inicialização  ";
            // 
            // gbStartingStartStop
            // 
            this.gbStartingStartStop.Controls.Add(this.btnServiceStop);
            this.gbStartingStartStop.Controls.Add(this.btnServiceStart);
            this.gbStartingStartStop.Location = new System.Drawing.Point(8, 89);
            this.gbStartingStartStop.Name = "gbStartingStartStop";
            this.gbStartingStartStop.Size = new System.Drawing.Size(476, 62);
            this.gbStartingStartStop.TabIndex = 1;
            this.gbStartingStartStop.TabStop = false;
            this.gbStartingStartStop.Text = " Iniciar/Parar comunicação com o Domínio Atendimento ";
            // 
            // btnServiceStop
            // 
            this.btnServiceStop.Enabled = false;
            this.btnServiceStop.Location = new System.Drawing.Point(114, 29);
            this.btnServiceStop.Name = "btnServiceStop";
            this.btnServiceStop.Size = new System.Drawing.Size(77, 22);
            this.btnServiceStop.TabIndex = 1;
            this.btnServiceStop.Text = "Parar";
            this.btnServiceStop.UseVisualStyleBackColor = true;
            this.btnServiceStop.Click += new System.EventHandler(this.btnServiceStop_Click);
            // 
            // btnServiceStart
            // 
            this.btnServiceStart.Location = new System.Drawing.Point(31, 29);
            this.btnServiceStart.Name = "btnServiceStart";
            this.btnServiceStart.Size = new System.Drawing.Size(77, 22);
            this.btnServiceStart.TabIndex = 0;
            this.btnServiceStart.Text = "Iniciar";
            this.btnServiceStart.UseVisualStyleBackColor = true;
            this.btnServiceStart.Click += new System.EventHandler(this.btnServiceStart_Click);
            // 
            // gbStartingType
            // 
            this.gbStartingType.Controls.Add(this.rbTypeManual);
            this.gbStartingType.Controls.Add(this.rbTypeAutomatic);
            this.gbStartingType.Location = new System.Drawing.Point(8, 6);
            this.gbStartingType.Name = "gbStartingType";
            this.gbStartingType.Size = new System.Drawing.Size(476, 77);
            this.gbStartingType.TabIndex = 0;
            this.gbStartingType.TabStop = false;
            this.gbStartingType.Text = " Tipo ";
            // 
            // rbTypeManual
            // 
            this.rbTypeManual.AutoSize = true;
            this.rbTypeManual.Location = new System.Drawing.Point(12, 47);
            this.rbTypeManual.Name = "rbTypeManual";
            this.rbTypeManual.Size = new System.Drawing.Size(60, 17);
            this.rbTypeManual.TabIndex = 4;
            this.rbTypeManual.Text = "Manual";
            this.rbTypeManual.UseVisualStyleBackColor = true;
            this.rbTypeManual.CheckedChanged += new System.EventHandler(this.rbTypeManual_CheckedChanged);
            // 
            // rbTypeAutomatic
            // 
            this.rbTypeAutomatic.AutoSize = true;
            this.rbTypeAutomatic.Checked = true;
            this.rbTypeAutomatic.Location = new System.Drawing.Point(12, 24);
            this.rbTypeAutomatic.Name = "rbTypeAutomatic";
            this.rbTypeAutomatic.Size = new System.Drawing.Size(78, 17);
            this.rbTypeAutomatic.TabIndex = 3;
            this.rbTypeAutomatic.TabStop = true;
            this.rbTypeAutomatic.Text = "Automática";
            this.rbTypeAutomatic.UseVisualStyleBackColor = true;
            this.rbTypeAutomatic.CheckedChanged += new System.EventHandler(this.rbTypeAutomatic_CheckedChanged);
            // 
            // tabInternetConnection
            // 
            this.tabInternetConnection.BackColor = System.Drawing.Color.Transparent;
            this.tabInternetConnection.Controls.Add(this.gbConfiguracaoProxy);
            this.tabInternetConnection.Location = new System.Drawing.Point(4, 22);
            this.tabInternetConnection.Name = "tabInternetConnection";
            this.tabInternetConnection.Size = new System.Drawing.Size(707, 419);
            this.tabInternetConnection.TabIndex = 2;
            this.tabInternetConnection.Text = "  Conexão internet  ";
            // 
            // gbConfiguracaoProxy
            // 
            this.gbConfiguracaoProxy.Controls.Add(this.cbProxyConfiguration);
            this.gbConfiguracaoProxy.Controls.Add(this.txtProxyPass);
            this.gbConfiguracaoProxy.Controls.Add(this.txtProxyUser);
            this.gbConfiguracaoProxy.Controls.Add(this.txtProxyPort);
            this.gbConfiguracaoProxy.Controls.Add(this.txtProxyAddress);
            this.gbConfiguracaoProxy.Controls.Add(this.lblProxyPass);
            this.gbConfiguracaoProxy.Controls.Add(this.lblProxyUser);
            this.gbConfiguracaoProxy.Controls.Add(this.lblProxyPort);
            this.gbConfiguracaoProxy.Controls.Add(this.lblProxyAddress);
            this.gbConfiguracaoProxy.Location = new System.Drawing.Point(8, 6);
            this.gbConfiguracaoProxy.Name = "gbConfiguracaoProxy";
            this.gbConfiguracaoProxy.Size = new System.Drawing.Size(476, 152);
            this.gbConfiguracaoProxy.TabIndex = 0;
            this.gbConfiguracaoProxy.TabStop = false;
            this.gbConfiguracaoProxy.Text = "     ";
            // 
            // txtProxyAddress
            // 
            this.txtProxyAddress.Location = new System.Drawing.Point(77, 25);
            this.txtProxyAddress.Name = "txtProxyAddress";
            this.txtProxyAddress.Size = new System.Drawing.Size(384, 20);
            this.txtProxyAddress.TabIndex = 4;
            this.txtProxyAddress.TextChanged += new System.EventHandler(this.txtProxyAddress_TextChanged);
            // 
            // lblProxyPass
            // 
            this.lblProxyPass.AutoSize = true;
            this.lblProxyPass.Location = new System.Drawing.Point(6, 107);
            this.lblProxyPass.Name = "lblProxyPass";
            this.lblProxyPass.Size = new System.Drawing.Size(41, 13);
            this.lblProxyPass.TabIndex = 3;
            this.lblProxyPass.Text = "Senha:";
            // 
            // lblProxyUser
            // 
            this.lblProxyUser.AutoSize = true;
            this.lblProxyUser.Location = new System.Drawing.Point(6, 81);
            this.lblProxyUser.Name = "lblProxyUser";
            this.lblProxyUser.Size = new System.Drawing.Size(46, 13);
            this.lblProxyUser.TabIndex = 2;
            this.lblProxyUser.Text = "Usuário:";
            // 
            // lblProxyPort
            // 
            this.lblProxyPort.AutoSize = true;
            this.lblProxyPort.Location = new System.Drawing.Point(6, 55);
            this.lblProxyPort.Name = "lblProxyPort";
            this.lblProxyPort.Size = new System.Drawing.Size(35, 13);
            this.lblProxyPort.TabIndex = 1;
            this.lblProxyPort.Text = "Porta:";
            // 
            // lblProxyAddress
            // 
            this.lblProxyAddress.AutoSize = true;
            this.lblProxyAddress.Location = new System.Drawing.Point(6, 28);
            this.lblProxyAddress.Name = "lblProxyAddress";
            this.lblProxyAddress.Size = new System.Drawing.Size(56, 13);
            this.lblProxyAddress.TabIndex = 0;
            this.lblProxyAddress.Text = "Endereço:";
            // 
            // tabErrors
            // 
            this.tabErrors.BackColor = System.Drawing.Color.Transparent;
            this.tabErrors.Controls.Add(this.dgvGroupsErrors);
            this.tabErrors.Controls.Add(this.tcCommunicationsErrors);
            this.tabErrors.Location = new System.Drawing.Point(4, 22);
            this.tabErrors.Name = "tabErrors";
            this.tabErrors.Padding = new System.Windows.Forms.Padding(3);
            this.tabErrors.Size = new System.Drawing.Size(707, 419);
            this.tabErrors.TabIndex = 4;
            this.tabErrors.Text = "  Erros de Comunicação  ";
            this.tabErrors.Enter += new System.EventHandler(this.tabErrors_Enter);
            // 
            // dgvGroupsErrors
            // 
            this.dgvGroupsErrors.AllowUserToAddRows = false;
            this.dgvGroupsErrors.AllowUserToDeleteRows = false;
            this.dgvGroupsErrors.AllowUserToResizeColumns = false;
            this.dgvGroupsErrors.AllowUserToResizeRows = false;
            this.dgvGroupsErrors.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvGroupsErrors.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.dgvGroupsErrors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvGroupsErrors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.CODIGO});
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvGroupsErrors.DefaultCellStyle = dataGridViewCellStyle10;
            this.dgvGroupsErrors.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvGroupsErrors.Location = new System.Drawing.Point(3, 3);
            this.dgvGroupsErrors.MultiSelect = false;
            this.dgvGroupsErrors.Name = "dgvGroupsErrors";
            this.dgvGroupsErrors.ReadOnly = true;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvGroupsErrors.RowHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dgvGroupsErrors.RowHeadersVisible = false;
            this.dgvGroupsErrors.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvGroupsErrors.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvGroupsErrors.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvGroupsErrors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGroupsErrors.Size = new System.Drawing.Size(701, 148);
            this.dgvGroupsErrors.TabIndex = 4;
            this.dgvGroupsErrors.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGroupsErrors_CellClick);
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "DESCRICAO_GRUPO";
            this.dataGridViewTextBoxColumn4.HeaderText = "grupo";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 670;
            // 
            // CODIGO
            // 
            this.CODIGO.HeaderText = "CODIGO";
            this.CODIGO.Name = "CODIGO";
            this.CODIGO.ReadOnly = true;
            this.CODIGO.Visible = false;
            // 
            // tcCommunicationsErrors
            // 
            this.tcCommunicationsErrors.Controls.Add(this.tabCommunicationsErros);
            this.tcCommunicationsErrors.Controls.Add(this.tabItemsErros);
            this.tcCommunicationsErrors.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tcCommunicationsErrors.Location = new System.Drawing.Point(3, 157);
            this.tcCommunicationsErrors.Name = "tcCommunicationsErrors";
            this.tcCommunicationsErrors.SelectedIndex = 0;
            this.tcCommunicationsErrors.Size = new System.Drawing.Size(701, 259);
            this.tcCommunicationsErrors.TabIndex = 0;
            this.tcCommunicationsErrors.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tcCommunicationsErrors_DrawItem);
            // 
            // tabCommunicationsErros
            // 
            this.tabCommunicationsErros.BackColor = System.Drawing.Color.Transparent;
            this.tabCommunicationsErros.Controls.Add(this.txtCommunicationError);
            this.tabCommunicationsErros.Location = new System.Drawing.Point(4, 22);
            this.tabCommunicationsErros.Name = "tabCommunicationsErros";
            this.tabCommunicationsErros.Padding = new System.Windows.Forms.Padding(6);
            this.tabCommunicationsErros.Size = new System.Drawing.Size(693, 233);
            this.tabCommunicationsErros.TabIndex = 0;
            this.tabCommunicationsErros.Text = "tabCommunicationsErros";
            // 
            // txtCommunicationError
            // 
            this.txtCommunicationError.BackColor = System.Drawing.Color.White;
            this.txtCommunicationError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCommunicationError.Location = new System.Drawing.Point(6, 6);
            this.txtCommunicationError.Name = "txtCommunicationError";
            this.txtCommunicationError.ReadOnly = true;
            this.txtCommunicationError.Size = new System.Drawing.Size(681, 221);
            this.txtCommunicationError.TabIndex = 0;
            this.txtCommunicationError.Text = "";
            // 
            // tabItemsErros
            // 
            this.tabItemsErros.BackColor = System.Drawing.Color.Transparent;
            this.tabItemsErros.Controls.Add(this.dgvItems);
            this.tabItemsErros.Location = new System.Drawing.Point(4, 22);
            this.tabItemsErros.Name = "tabItemsErros";
            this.tabItemsErros.Padding = new System.Windows.Forms.Padding(3);
            this.tabItemsErros.Size = new System.Drawing.Size(693, 233);
            this.tabItemsErros.TabIndex = 1;
            this.tabItemsErros.Text = "tabItemsErros";
            // 
            // dgvItems
            // 
            this.dgvItems.AllowUserToAddRows = false;
            this.dgvItems.AllowUserToDeleteRows = false;
            this.dgvItems.AllowUserToResizeColumns = false;
            this.dgvItems.AllowUserToResizeRows = false;
            this.dgvItems.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle12.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle12;
            this.dgvItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6,
            this.itemHidden});
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvItems.DefaultCellStyle = dataGridViewCellStyle13;
            this.dgvItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvItems.Location = new System.Drawing.Point(3, 3);
            this.dgvItems.Name = "dgvItems";
            this.dgvItems.ReadOnly = true;
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvItems.RowHeadersDefaultCellStyle = dataGridViewCellStyle14;
            this.dgvItems.RowHeadersVisible = false;
            this.dgvItems.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvItems.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvItems.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvItems.Size = new System.Drawing.Size(687, 227);
            this.dgvItems.TabIndex = 5;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "DESCRICAO_TABELA";
            this.dataGridViewTextBoxColumn5.HeaderText = "itemsType";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 400;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.DataPropertyName = "QUANTIDADE";
            this.dataGridViewTextBoxColumn6.HeaderText = "itemsCount";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Width = 260;
            // 
            // itemHidden
            // 
            this.itemHidden.DataPropertyName = "TABELA";
            this.itemHidden.HeaderText = "TABELA";
            this.itemHidden.Name = "itemHidden";
            this.itemHidden.ReadOnly = true;
            this.itemHidden.Visible = false;
            // 
            // w_main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(871, 487);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tcControle);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(879, 514);
            this.MinimumSize = new System.Drawing.Size(879, 514);
            this.Name = "w_main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Agente de Comunicação";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.w_main_FormClosing);
            this.Load += new System.EventHandler(this.w_main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDefault)).EndInit();
            this.tbDynamic.ResumeLayout(false);
            this.TabControlHistory.ResumeLayout(false);
            this.tabCommunication.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCommunication)).EndInit();
            this.tabHistory.ResumeLayout(false);
            this.tcControle.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.groupBox_esocial.ResumeLayout(false);
            this.groupBox_esocial.PerformLayout();
            this.gbGeneralConnection.ResumeLayout(false);
            this.gbGeneralConnection.PerformLayout();
            this.tabStarting.ResumeLayout(false);
            this.gbStartingStartStop.ResumeLayout(false);
            this.gbStartingType.ResumeLayout(false);
            this.gbStartingType.PerformLayout();
            this.tabInternetConnection.ResumeLayout(false);
            this.gbConfiguracaoProxy.ResumeLayout(false);
            this.gbConfiguracaoProxy.PerformLayout();
            this.tabErrors.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroupsErrors)).EndInit();
            this.tcCommunicationsErrors.ResumeLayout(false);
            this.tabCommunicationsErros.ResumeLayout(false);
            this.tabItemsErros.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.NotifyIcon trayIcon;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.DataGridView dataGridViewDefault;
        private System.Windows.Forms.TabPage tbDynamic;
        private System.Windows.Forms.TabControl TabControlHistory;
        private System.Windows.Forms.TabPage tabHistory;
        private System.Windows.Forms.CheckBox cbProxyConfiguration;
        private System.Windows.Forms.TextBox txtProxyPass;
        private System.Windows.Forms.TextBox txtProxyUser;
        private System.Windows.Forms.TextBox txtProxyPort;
        private System.Windows.Forms.TabControl tcControle;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.GroupBox gbGeneralConnection;
        private System.Windows.Forms.ComboBox cbConnectionName;
        private System.Windows.Forms.Label lblConnectionName;
        private System.Windows.Forms.TabPage tabStarting;
        private System.Windows.Forms.GroupBox gbStartingStartStop;
        private System.Windows.Forms.Button btnServiceStop;
        private System.Windows.Forms.Button btnServiceStart;
        private System.Windows.Forms.GroupBox gbStartingType;
        private System.Windows.Forms.RadioButton rbTypeManual;
        private System.Windows.Forms.RadioButton rbTypeAutomatic;
        private System.Windows.Forms.TabPage tabInternetConnection;
        private System.Windows.Forms.GroupBox gbConfiguracaoProxy;
        private System.Windows.Forms.TextBox txtProxyAddress;
        private System.Windows.Forms.Label lblProxyPass;
        private System.Windows.Forms.Label lblProxyUser;
        private System.Windows.Forms.Label lblProxyPort;
        private System.Windows.Forms.Label lblProxyAddress;
        private System.Windows.Forms.TabPage tabErrors;
        private System.Windows.Forms.TabPage tabCommunication;
        private System.Windows.Forms.DataGridView dgvCommunication;
        private System.Windows.Forms.DataGridView dgvGroupsErrors;
        private System.Windows.Forms.TabControl tcCommunicationsErrors;
        private System.Windows.Forms.TabPage tabCommunicationsErros;
        private System.Windows.Forms.TabPage tabItemsErros;
        private System.Windows.Forms.RichTextBox txtCommunicationError;
        private System.Windows.Forms.DataGridView dgvItems;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn CODIGO;
        private System.Windows.Forms.DataGridViewTextBoxColumn DateTimeLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn tipo;
        private System.Windows.Forms.DataGridViewTextBoxColumn quantidade_registros;
        private System.Windows.Forms.DataGridViewButtonColumn Detalhes;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tabela;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemHidden;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog_esocial;
        private System.Windows.Forms.GroupBox groupBox_esocial;
        private System.Windows.Forms.Button button_esocial;
        private System.Windows.Forms.TextBox textBox_esocial;
        private System.Windows.Forms.CheckBox checkBox_esocial;
        private System.Windows.Forms.Label label_esocial;
    }
}
