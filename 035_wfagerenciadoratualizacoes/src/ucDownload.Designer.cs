namespace wfa_gerenciador_atualizacoes
{
    partial class ucDownload
    {
        private System.Windows.Forms.Button btnLimparMensagens;
        private System.Windows.Forms.Button btnPausarDownload;
        private System.Windows.Forms.Button btnVerificarAgora;
        private System.Windows.Forms.GroupBox gbMensagens;
        private CustomDataGridView dgwMensagens;
        private System.Windows.Forms.GroupBox gbProxDownloads;
        private CustomDataGridView dgwProxDownloads;
        private System.Windows.Forms.GroupBox gbDownload;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblSistema;
        private System.Windows.Forms.ProgressBar pbDownload;
        private System.ComponentModel.BackgroundWorker bgwBarra;
        private System.ComponentModel.BackgroundWorker bgwProximosDownloads;
        private System.ComponentModel.BackgroundWorker bgwMensagens;
        private System.Windows.Forms.Button btnContinuarDownload;
        private System.Windows.Forms.MaskedTextBox mtbVelocidadeDownload;
        private System.ComponentModel.BackgroundWorker bgwVelocidadeDownload;
        private System.Windows.Forms.DataGridViewTextBoxColumn nome_sistema;
        private System.Windows.Forms.DataGridViewTextBoxColumn versao;
        private System.Windows.Forms.DataGridViewTextBoxColumn atualizacao;
        private System.Windows.Forms.Label lblHorarioVerificacao;
        private System.ComponentModel.BackgroundWorker bgwVerificacaoNovosDownloads;
        private System.Windows.Forms.DataGridViewTextBoxColumn descricao;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_horario;
        private System.Windows.Forms.Label lbPorcentual;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.bgwBarra = new System.ComponentModel.BackgroundWorker();
            this.bgwProximosDownloads = new System.ComponentModel.BackgroundWorker();
            this.bgwMensagens = new System.ComponentModel.BackgroundWorker();
            this.bgwVelocidadeDownload = new System.ComponentModel.BackgroundWorker();
            this.bgwVerificacaoNovosDownloads = new System.ComponentModel.BackgroundWorker();
            this.btnLimparMensagens = new System.Windows.Forms.Button();
            this.btnVerificarAgora = new System.Windows.Forms.Button();
            this.gbMensagens = new System.Windows.Forms.GroupBox();
            this.lblHorarioVerificacao = new System.Windows.Forms.Label();
            this.dgwMensagens = new CustomDataGridView();
            this.descricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_horario = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbProxDownloads = new System.Windows.Forms.GroupBox();
            this.dgwProxDownloads = new CustomDataGridView();
            this.nome_sistema = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.versao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.atualizacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbDownload = new System.Windows.Forms.GroupBox();
            this.lbPorcentual = new System.Windows.Forms.Label();
            this.mtbVelocidadeDownload = new System.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSistema = new System.Windows.Forms.Label();
            this.pbDownload = new System.Windows.Forms.ProgressBar();
            this.btnContinuarDownload = new System.Windows.Forms.Button();
            this.btnPausarDownload = new System.Windows.Forms.Button();
            this.gbMensagens.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwMensagens)).BeginInit();
            this.gbProxDownloads.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwProxDownloads)).BeginInit();
            this.gbDownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // bgwBarra
            // 
            this.bgwBarra.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwBarra_DoWork);
            this.bgwBarra.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwBarra_ProgressChanged);
            // 
            // bgwProximosDownloads
            // 
            this.bgwProximosDownloads.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwProximosDownloads_DoWork);
            this.bgwProximosDownloads.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwProximosDownloads_ProgressChanged);
            // 
            // bgwMensagens
            // 
            this.bgwMensagens.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwMensagens_DoWork);
            this.bgwMensagens.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwMensagens_ProgressChanged);
            // 
            // bgwVelocidadeDownload
            // 
            this.bgwVelocidadeDownload.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwVelocidadeDownload_DoWork);
            this.bgwVelocidadeDownload.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwVelocidadeDownload_ProgressChanged);
            // 
            // bgwVerificacaoNovosDownloads
            // 
            this.bgwVerificacaoNovosDownloads.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwVerificacaoNovosDownloads_DoWork);
            this.bgwVerificacaoNovosDownloads.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwVerificacaoNovosDownloads_ProgressChanged);
            // 
            // btnLimparMensagens
            // 
            this.btnLimparMensagens.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLimparMensagens.Location = new System.Drawing.Point(19, 429);
            this.btnLimparMensagens.Name = "btnLimparMensagens";
            this.btnLimparMensagens.Size = new System.Drawing.Size(108, 25);
            this.btnLimparMensagens.TabIndex = 11;
            this.btnLimparMensagens.Text = "&Limpar mensagens";
            this.btnLimparMensagens.UseVisualStyleBackColor = true;
            this.btnLimparMensagens.Click += new System.EventHandler(this.btnLimparMensagens_Click);
            // 
            // btnVerificarAgora
            // 
            this.btnVerificarAgora.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVerificarAgora.Location = new System.Drawing.Point(421, 429);
            this.btnVerificarAgora.Name = "btnVerificarAgora";
            this.btnVerificarAgora.Size = new System.Drawing.Size(108, 25);
            this.btnVerificarAgora.TabIndex = 9;
            this.btnVerificarAgora.Text = "&Verificar agora";
            this.btnVerificarAgora.UseVisualStyleBackColor = true;
            this.btnVerificarAgora.Click += new System.EventHandler(this.btnVerificarAgora_Click);
            // 
            // gbMensagens
            // 
            this.gbMensagens.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMensagens.Controls.Add(this.lblHorarioVerificacao);
            this.gbMensagens.Controls.Add(this.dgwMensagens);
            this.gbMensagens.Location = new System.Drawing.Point(22, 221);
            this.gbMensagens.Name = "gbMensagens";
            this.gbMensagens.Size = new System.Drawing.Size(510, 202);
            this.gbMensagens.TabIndex = 8;
            this.gbMensagens.TabStop = false;
            this.gbMensagens.Text = "Mensagens";
            // 
            // lblHorarioVerificacao
            // 
            this.lblHorarioVerificacao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHorarioVerificacao.Location = new System.Drawing.Point(169, 183);
            this.lblHorarioVerificacao.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.lblHorarioVerificacao.Name = "lblHorarioVerificacao";
            this.lblHorarioVerificacao.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblHorarioVerificacao.Size = new System.Drawing.Size(324, 13);
            this.lblHorarioVerificacao.TabIndex = 2;
            this.lblHorarioVerificacao.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dgwMensagens
            // 
            this.dgwMensagens.AllowUserToAddRows = false;
            this.dgwMensagens.AllowUserToDeleteRows = false;
            this.dgwMensagens.AllowUserToResizeColumns = false;
            this.dgwMensagens.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgwMensagens.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgwMensagens.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgwMensagens.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgwMensagens.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dgwMensagens.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            this.dgwMensagens.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwMensagens.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.descricao,
            this.col_horario});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgwMensagens.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgwMensagens.GridColor = System.Drawing.SystemColors.ButtonFace;
            this.dgwMensagens.Location = new System.Drawing.Point(16, 16);
            this.dgwMensagens.Name = "dgwMensagens";
            this.dgwMensagens.ReadOnly = true;
            this.dgwMensagens.RowHeadersVisible = false;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgwMensagens.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgwMensagens.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgwMensagens.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwMensagens.Size = new System.Drawing.Size(476, 161);
            this.dgwMensagens.TabIndex = 1;
            this.dgwMensagens.SelectionChanged += new System.EventHandler(this.dgwMensagens_SelectionChanged);
            // 
            // descricao
            // 
            this.descricao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descricao.DataPropertyName = "descricao";
            this.descricao.FillWeight = 85.05747F;
            this.descricao.HeaderText = "Mensagem";
            this.descricao.Name = "descricao";
            this.descricao.ReadOnly = true;
            // 
            // col_horario
            // 
            this.col_horario.DataPropertyName = "data_mensagem";
            this.col_horario.FillWeight = 114.9425F;
            this.col_horario.HeaderText = "Horário";
            this.col_horario.Name = "col_horario";
            this.col_horario.ReadOnly = true;
            // 
            // gbProxDownloads
            // 
            this.gbProxDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProxDownloads.Controls.Add(this.dgwProxDownloads);
            this.gbProxDownloads.Location = new System.Drawing.Point(20, 100);
            this.gbProxDownloads.Name = "gbProxDownloads";
            this.gbProxDownloads.Size = new System.Drawing.Size(510, 118);
            this.gbProxDownloads.TabIndex = 7;
            this.gbProxDownloads.TabStop = false;
            this.gbProxDownloads.Text = "Próximos Downloads";
            // 
            // dgwProxDownloads
            // 
            this.dgwProxDownloads.AllowUserToAddRows = false;
            this.dgwProxDownloads.AllowUserToDeleteRows = false;
            this.dgwProxDownloads.AllowUserToResizeColumns = false;
            this.dgwProxDownloads.AllowUserToResizeRows = false;
            this.dgwProxDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgwProxDownloads.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgwProxDownloads.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dgwProxDownloads.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwProxDownloads.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgwProxDownloads.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwProxDownloads.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nome_sistema,
            this.versao,
            this.atualizacao});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwProxDownloads.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgwProxDownloads.Location = new System.Drawing.Point(16, 24);
            this.dgwProxDownloads.MultiSelect = false;
            this.dgwProxDownloads.Name = "dgwProxDownloads";
            this.dgwProxDownloads.ReadOnly = true;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgwProxDownloads.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dgwProxDownloads.RowHeadersVisible = false;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgwProxDownloads.RowsDefaultCellStyle = dataGridViewCellStyle7;
            this.dgwProxDownloads.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgwProxDownloads.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwProxDownloads.Size = new System.Drawing.Size(476, 84);
            this.dgwProxDownloads.TabIndex = 0;
            // 
            // nome_sistema
            // 
            this.nome_sistema.DataPropertyName = "nome_sistema";
            this.nome_sistema.HeaderText = "Sistema";
            this.nome_sistema.Name = "nome_sistema";
            this.nome_sistema.ReadOnly = true;
            // 
            // versao
            // 
            this.versao.DataPropertyName = "versao";
            this.versao.HeaderText = "Versão";
            this.versao.Name = "versao";
            this.versao.ReadOnly = true;
            // 
            // atualizacao
            // 
            this.atualizacao.DataPropertyName = "atualizacao";
            this.atualizacao.HeaderText = "Atualização";
            this.atualizacao.Name = "atualizacao";
            this.atualizacao.ReadOnly = true;
            // 
            // gbDownload
            // 
            this.gbDownload.Controls.Add(this.lbPorcentual);
            this.gbDownload.Controls.Add(this.mtbVelocidadeDownload);
            this.gbDownload.Controls.Add(this.label3);
            this.gbDownload.Controls.Add(this.lblSistema);
            this.gbDownload.Controls.Add(this.pbDownload);
            this.gbDownload.Location = new System.Drawing.Point(20, 13);
            this.gbDownload.Name = "gbDownload";
            this.gbDownload.Size = new System.Drawing.Size(510, 70);
            this.gbDownload.TabIndex = 6;
            this.gbDownload.TabStop = false;
            this.gbDownload.Text = "Download";
            // 
            // lbPorcentual
            // 
            this.lbPorcentual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbPorcentual.AutoSize = true;
            this.lbPorcentual.Location = new System.Drawing.Point(246, 20);
            this.lbPorcentual.Name = "lbPorcentual";
            this.lbPorcentual.Size = new System.Drawing.Size(15, 13);
            this.lbPorcentual.TabIndex = 7;
            this.lbPorcentual.Text = "%";
            // 
            // mtbVelocidadeDownload
            // 
            this.mtbVelocidadeDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbVelocidadeDownload.BackColor = System.Drawing.SystemColors.MenuBar;
            this.mtbVelocidadeDownload.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mtbVelocidadeDownload.Location = new System.Drawing.Point(408, 20);
            this.mtbVelocidadeDownload.Name = "mtbVelocidadeDownload";
            this.mtbVelocidadeDownload.ReadOnly = true;
            this.mtbVelocidadeDownload.Size = new System.Drawing.Size(54, 13);
            this.mtbVelocidadeDownload.TabIndex = 6;
            this.mtbVelocidadeDownload.TabStop = false;
            this.mtbVelocidadeDownload.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(462, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "KB/s";
            // 
            // lblSistema
            // 
            this.lblSistema.AutoSize = true;
            this.lblSistema.Location = new System.Drawing.Point(22, 20);
            this.lblSistema.Name = "lblSistema";
            this.lblSistema.Size = new System.Drawing.Size(44, 13);
            this.lblSistema.TabIndex = 1;
            this.lblSistema.Text = "Sistema";
            // 
            // pbDownload
            // 
            this.pbDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDownload.Location = new System.Drawing.Point(22, 35);
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(470, 20);
            this.pbDownload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbDownload.TabIndex = 0;
            // 
            // btnContinuarDownload
            // 
            this.btnContinuarDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContinuarDownload.Location = new System.Drawing.Point(290, 429);
            this.btnContinuarDownload.Name = "btnContinuarDownload";
            this.btnContinuarDownload.Size = new System.Drawing.Size(118, 25);
            this.btnContinuarDownload.TabIndex = 12;
            this.btnContinuarDownload.Text = "&Continuar Download";
            this.btnContinuarDownload.UseVisualStyleBackColor = true;
            this.btnContinuarDownload.Visible = false;
            this.btnContinuarDownload.Click += new System.EventHandler(this.btnPausarContinuarDownload_Click);
            // 
            // btnPausarDownload
            // 
            this.btnPausarDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPausarDownload.Location = new System.Drawing.Point(290, 429);
            this.btnPausarDownload.Name = "btnPausarDownload";
            this.btnPausarDownload.Size = new System.Drawing.Size(118, 25);
            this.btnPausarDownload.TabIndex = 10;
            this.btnPausarDownload.Text = "&Pausar Download";
            this.btnPausarDownload.UseVisualStyleBackColor = true;
            this.btnPausarDownload.Click += new System.EventHandler(this.btnPausarContinuarDownload_Click);
            // 
            // ucDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnLimparMensagens);
            this.Controls.Add(this.btnVerificarAgora);
            this.Controls.Add(this.gbMensagens);
            this.Controls.Add(this.gbProxDownloads);
            this.Controls.Add(this.gbDownload);
            this.Controls.Add(this.btnContinuarDownload);
            this.Controls.Add(this.btnPausarDownload);
            this.Name = "ucDownload";
            this.gbMensagens.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwMensagens)).EndInit();
            this.gbProxDownloads.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwProxDownloads)).EndInit();
            this.gbDownload.ResumeLayout(false);
            this.gbDownload.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
