namespace wfa_gerenciador_atualizacoes
{
    partial class ucEmail
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbNotificar = new System.Windows.Forms.GroupBox();
            this.cbNotificarOcorrerErros = new System.Windows.Forms.CheckBox();
            this.cbNotificarFinalizarDownload = new System.Windows.Forms.CheckBox();
            this.cbNotificarIniciarDownload = new System.Windows.Forms.CheckBox();
            this.gbEnviar = new System.Windows.Forms.GroupBox();
            this.txtEmailCC = new System.Windows.Forms.TextBox();
            this.txtEmailPara = new System.Windows.Forms.TextBox();
            this.btnEmailCC = new System.Windows.Forms.Button();
            this.btnEmailPara = new System.Windows.Forms.Button();
            this.gbConfiguracaoEmail = new System.Windows.Forms.GroupBox();
            this.btnTestConexao = new System.Windows.Forms.Button();
            this.lbSenhaUsuario = new System.Windows.Forms.Label();
            this.txtPortImap = new System.Windows.Forms.TextBox();
            this.lbPortImap = new System.Windows.Forms.Label();
            this.txtPortSmtp = new System.Windows.Forms.TextBox();
            this.lbPortSmtp = new System.Windows.Forms.Label();
            this.txtSenhaUsuario = new System.Windows.Forms.TextBox();
            this.txtServerImap = new System.Windows.Forms.TextBox();
            this.txtServerSmtp = new System.Windows.Forms.TextBox();
            this.txtSubPasta = new System.Windows.Forms.TextBox();
            this.txtEnderecoEmail = new System.Windows.Forms.TextBox();
            this.txtUsuario = new System.Windows.Forms.TextBox();
            this.cbAutImap = new System.Windows.Forms.ComboBox();
            this.cbAutSmtp = new System.Windows.Forms.ComboBox();
            this.lbAutImap = new System.Windows.Forms.Label();
            this.lbServerImap = new System.Windows.Forms.Label();
            this.lbAutSmtp = new System.Windows.Forms.Label();
            this.lbServerSmtp = new System.Windows.Forms.Label();
            this.lbSubPasta = new System.Windows.Forms.Label();
            this.lbEnderecoEmail = new System.Windows.Forms.Label();
            this.lbUsuarioEmail = new System.Windows.Forms.Label();
            this.gbNotificar.SuspendLayout();
            this.gbEnviar.SuspendLayout();
            this.gbConfiguracaoEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbNotificar
            // 
            this.gbNotificar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNotificar.Controls.Add(this.cbNotificarOcorrerErros);
            this.gbNotificar.Controls.Add(this.cbNotificarFinalizarDownload);
            this.gbNotificar.Controls.Add(this.cbNotificarIniciarDownload);
            this.gbNotificar.Location = new System.Drawing.Point(20, 13);
            this.gbNotificar.Name = "gbNotificar";
            this.gbNotificar.Size = new System.Drawing.Size(510, 84);
            this.gbNotificar.TabIndex = 1;
            this.gbNotificar.TabStop = false;
            this.gbNotificar.Text = "Notificar";
            // 
            // cbNotificarOcorrerErros
            // 
            this.cbNotificarOcorrerErros.AutoSize = true;
            this.cbNotificarOcorrerErros.Location = new System.Drawing.Point(22, 54);
            this.cbNotificarOcorrerErros.Name = "cbNotificarOcorrerErros";
            this.cbNotificarOcorrerErros.Size = new System.Drawing.Size(88, 17);
            this.cbNotificarOcorrerErros.TabIndex = 4;
            this.cbNotificarOcorrerErros.Text = "Ocorrer Erros";
            this.cbNotificarOcorrerErros.UseVisualStyleBackColor = true;
            this.cbNotificarOcorrerErros.CheckedChanged += new System.EventHandler(this.cbNotificarOcorrerErros_CheckedChanged);
            // 
            // cbNotificarFinalizarDownload
            // 
            this.cbNotificarFinalizarDownload.AutoSize = true;
            this.cbNotificarFinalizarDownload.Location = new System.Drawing.Point(22, 37);
            this.cbNotificarFinalizarDownload.Name = "cbNotificarFinalizarDownload";
            this.cbNotificarFinalizarDownload.Size = new System.Drawing.Size(124, 17);
            this.cbNotificarFinalizarDownload.TabIndex = 3;
            this.cbNotificarFinalizarDownload.Text = "Finalizar o Download";
            this.cbNotificarFinalizarDownload.UseVisualStyleBackColor = true;
            this.cbNotificarFinalizarDownload.CheckedChanged += new System.EventHandler(this.cbNotificarFinalizarDownload_CheckedChanged);
            // 
            // cbNotificarIniciarDownload
            // 
            this.cbNotificarIniciarDownload.AutoSize = true;
            this.cbNotificarIniciarDownload.Location = new System.Drawing.Point(22, 20);
            this.cbNotificarIniciarDownload.Name = "cbNotificarIniciarDownload";
            this.cbNotificarIniciarDownload.Size = new System.Drawing.Size(114, 17);
            this.cbNotificarIniciarDownload.TabIndex = 2;
            this.cbNotificarIniciarDownload.Text = "Iniciar o Download";
            this.cbNotificarIniciarDownload.UseVisualStyleBackColor = true;
            this.cbNotificarIniciarDownload.CheckedChanged += new System.EventHandler(this.cbNotificarIniciarDownload_CheckedChanged);
            // 
            // gbEnviar
            // 
            this.gbEnviar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEnviar.Controls.Add(this.txtEmailCC);
            this.gbEnviar.Controls.Add(this.txtEmailPara);
            this.gbEnviar.Controls.Add(this.btnEmailCC);
            this.gbEnviar.Controls.Add(this.btnEmailPara);
            this.gbEnviar.Location = new System.Drawing.Point(20, 355);
            this.gbEnviar.Name = "gbEnviar";
            this.gbEnviar.Size = new System.Drawing.Size(510, 79);
            this.gbEnviar.TabIndex = 16;
            this.gbEnviar.TabStop = false;
            this.gbEnviar.Text = "Enviar";
            // 
            // txtEmailCC
            // 
            this.txtEmailCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEmailCC.Location = new System.Drawing.Point(85, 45);
            this.txtEmailCC.Name = "txtEmailCC";
            this.txtEmailCC.Size = new System.Drawing.Size(417, 20);
            this.txtEmailCC.TabIndex = 20;
            // 
            // txtEmailPara
            // 
            this.txtEmailPara.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEmailPara.Location = new System.Drawing.Point(85, 20);
            this.txtEmailPara.Name = "txtEmailPara";
            this.txtEmailPara.Size = new System.Drawing.Size(417, 20);
            this.txtEmailPara.TabIndex = 18;
            // 
            // btnEmailCC
            // 
            this.btnEmailCC.Location = new System.Drawing.Point(22, 45);
            this.btnEmailCC.Name = "btnEmailCC";
            this.btnEmailCC.Size = new System.Drawing.Size(55, 20);
            this.btnEmailCC.TabIndex = 19;
            this.btnEmailCC.Text = "&CC...";
            this.btnEmailCC.UseVisualStyleBackColor = true;
            this.btnEmailCC.Click += new System.EventHandler(this.btnEmailCC_Click);
            // 
            // btnEmailPara
            // 
            this.btnEmailPara.Location = new System.Drawing.Point(22, 20);
            this.btnEmailPara.Name = "btnEmailPara";
            this.btnEmailPara.Size = new System.Drawing.Size(55, 20);
            this.btnEmailPara.TabIndex = 17;
            this.btnEmailPara.Text = "&Para...";
            this.btnEmailPara.UseVisualStyleBackColor = true;
            this.btnEmailPara.Click += new System.EventHandler(this.btnEmailPara_Click);
            // 
            // gbConfiguracaoEmail
            // 
            this.gbConfiguracaoEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConfiguracaoEmail.Controls.Add(this.btnTestConexao);
            this.gbConfiguracaoEmail.Controls.Add(this.lbSenhaUsuario);
            this.gbConfiguracaoEmail.Controls.Add(this.txtPortImap);
            this.gbConfiguracaoEmail.Controls.Add(this.lbPortImap);
            this.gbConfiguracaoEmail.Controls.Add(this.txtPortSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.lbPortSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.txtSenhaUsuario);
            this.gbConfiguracaoEmail.Controls.Add(this.txtServerImap);
            this.gbConfiguracaoEmail.Controls.Add(this.txtServerSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.txtSubPasta);
            this.gbConfiguracaoEmail.Controls.Add(this.txtEnderecoEmail);
            this.gbConfiguracaoEmail.Controls.Add(this.txtUsuario);
            this.gbConfiguracaoEmail.Controls.Add(this.cbAutImap);
            this.gbConfiguracaoEmail.Controls.Add(this.cbAutSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.lbAutImap);
            this.gbConfiguracaoEmail.Controls.Add(this.lbServerImap);
            this.gbConfiguracaoEmail.Controls.Add(this.lbAutSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.lbServerSmtp);
            this.gbConfiguracaoEmail.Controls.Add(this.lbSubPasta);
            this.gbConfiguracaoEmail.Controls.Add(this.lbEnderecoEmail);
            this.gbConfiguracaoEmail.Controls.Add(this.lbUsuarioEmail);
            this.gbConfiguracaoEmail.Location = new System.Drawing.Point(20, 111);
            this.gbConfiguracaoEmail.Name = "gbConfiguracaoEmail";
            this.gbConfiguracaoEmail.Size = new System.Drawing.Size(510, 230);
            this.gbConfiguracaoEmail.TabIndex = 5;
            this.gbConfiguracaoEmail.TabStop = false;
            this.gbConfiguracaoEmail.Text = "Configurar envio de e-mail";
            // 
            // btnTestConexao
            // 
            this.btnTestConexao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestConexao.Enabled = false;
            this.btnTestConexao.Location = new System.Drawing.Point(341, 195);
            this.btnTestConexao.Name = "btnTestConexao";
            this.btnTestConexao.Size = new System.Drawing.Size(160, 24);
            this.btnTestConexao.TabIndex = 20;
            this.btnTestConexao.Text = "&Testar configuração";
            this.btnTestConexao.UseVisualStyleBackColor = true;
            this.btnTestConexao.Click += new System.EventHandler(this.btnTestConexao_Click);
            // 
            // lbSenhaUsuario
            // 
            this.lbSenhaUsuario.AutoSize = true;
            this.lbSenhaUsuario.Location = new System.Drawing.Point(370, 24);
            this.lbSenhaUsuario.Name = "lbSenhaUsuario";
            this.lbSenhaUsuario.Size = new System.Drawing.Size(41, 13);
            this.lbSenhaUsuario.TabIndex = 19;
            this.lbSenhaUsuario.Text = "Senha:";
            // 
            // txtPortImap
            // 
            this.txtPortImap.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPortImap.Enabled = false;
            this.txtPortImap.Location = new System.Drawing.Point(441, 145);
            this.txtPortImap.Name = "txtPortImap";
            this.txtPortImap.Size = new System.Drawing.Size(60, 20);
            this.txtPortImap.TabIndex = 14;
            // 
            // lbPortImap
            // 
            this.lbPortImap.AutoSize = true;
            this.lbPortImap.Location = new System.Drawing.Point(370, 149);
            this.lbPortImap.Name = "lbPortImap";
            this.lbPortImap.Size = new System.Drawing.Size(64, 13);
            this.lbPortImap.TabIndex = 17;
            this.lbPortImap.Text = "Porta IMAP:";
            // 
            // txtPortSmtp
            // 
            this.txtPortSmtp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPortSmtp.Enabled = false;
            this.txtPortSmtp.Location = new System.Drawing.Point(441, 95);
            this.txtPortSmtp.Name = "txtPortSmtp";
            this.txtPortSmtp.Size = new System.Drawing.Size(60, 20);
            this.txtPortSmtp.TabIndex = 11;
            // 
            // lbPortSmtp
            // 
            this.lbPortSmtp.AutoSize = true;
            this.lbPortSmtp.Location = new System.Drawing.Point(370, 99);
            this.lbPortSmtp.Name = "lbPortSmtp";
            this.lbPortSmtp.Size = new System.Drawing.Size(68, 13);
            this.lbPortSmtp.TabIndex = 15;
            this.lbPortSmtp.Text = "Porta SMTP:";
            // 
            // txtSenhaUsuario
            // 
            this.txtSenhaUsuario.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSenhaUsuario.Enabled = false;
            this.txtSenhaUsuario.Location = new System.Drawing.Point(441, 20);
            this.txtSenhaUsuario.Name = "txtSenhaUsuario";
            this.txtSenhaUsuario.Size = new System.Drawing.Size(60, 20);
            this.txtSenhaUsuario.TabIndex = 7;
            this.txtSenhaUsuario.UseSystemPasswordChar = true;
            // 
            // txtServerImap
            // 
            this.txtServerImap.Enabled = false;
            this.txtServerImap.Location = new System.Drawing.Point(180, 145);
            this.txtServerImap.Name = "txtServerImap";
            this.txtServerImap.Size = new System.Drawing.Size(185, 20);
            this.txtServerImap.TabIndex = 13;
            // 
            // txtServerSmtp
            // 
            this.txtServerSmtp.Enabled = false;
            this.txtServerSmtp.Location = new System.Drawing.Point(180, 95);
            this.txtServerSmtp.Name = "txtServerSmtp";
            this.txtServerSmtp.Size = new System.Drawing.Size(185, 20);
            this.txtServerSmtp.TabIndex = 10;
            // 
            // txtSubPasta
            // 
            this.txtSubPasta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubPasta.Enabled = false;
            this.txtSubPasta.Location = new System.Drawing.Point(180, 70);
            this.txtSubPasta.Name = "txtSubPasta";
            this.txtSubPasta.Size = new System.Drawing.Size(321, 20);
            this.txtSubPasta.TabIndex = 9;
            // 
            // txtEnderecoEmail
            // 
            this.txtEnderecoEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEnderecoEmail.Enabled = false;
            this.txtEnderecoEmail.Location = new System.Drawing.Point(180, 45);
            this.txtEnderecoEmail.Name = "txtEnderecoEmail";
            this.txtEnderecoEmail.Size = new System.Drawing.Size(321, 20);
            this.txtEnderecoEmail.TabIndex = 8;
            this.txtEnderecoEmail.LostFocus += new System.EventHandler(this.txtEnderecoEmailLostFocus);
            // 
            // txtUsuario
            // 
            this.txtUsuario.Enabled = false;
            this.txtUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtUsuario.Location = new System.Drawing.Point(180, 20);
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new System.Drawing.Size(185, 20);
            this.txtUsuario.TabIndex = 6;
            // 
            // cbAutImap
            // 
            this.cbAutImap.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAutImap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAutImap.Enabled = false;
            this.cbAutImap.FormattingEnabled = true;
            this.cbAutImap.Items.AddRange(new object[] {
            "0 - Regular",
            "1 - CRAM-MD5",
            "2 - NTLM",
            "3 - MSN",
            "4 - GSSAPI via NTLM",
            "5 - GSSAPI via Kerberos"});
            this.cbAutImap.Location = new System.Drawing.Point(180, 170);
            this.cbAutImap.Name = "cbAutImap";
            this.cbAutImap.Size = new System.Drawing.Size(321, 21);
            this.cbAutImap.TabIndex = 15;
            // 
            // cbAutSmtp
            // 
            this.cbAutSmtp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAutSmtp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAutSmtp.Enabled = false;
            this.cbAutSmtp.FormattingEnabled = true;
            this.cbAutSmtp.Items.AddRange(new object[] {
            "0 - Sem autenticação",
            "1 - PLAIN",
            "2 - LOGIN",
            "3 - CRAM-MD5",
            "4 - NTLM",
            "5 - MSN",
            "6 - GSSAPI via NTLM",
            "7 - GSSAPI via Kerberos"});
            this.cbAutSmtp.Location = new System.Drawing.Point(180, 120);
            this.cbAutSmtp.Name = "cbAutSmtp";
            this.cbAutSmtp.Size = new System.Drawing.Size(321, 21);
            this.cbAutSmtp.TabIndex = 12;
            // 
            // lbAutImap
            // 
            this.lbAutImap.AutoSize = true;
            this.lbAutImap.Location = new System.Drawing.Point(22, 174);
            this.lbAutImap.Name = "lbAutImap";
            this.lbAutImap.Size = new System.Drawing.Size(148, 13);
            this.lbAutImap.TabIndex = 6;
            this.lbAutImap.Text = "Forma de autenticação IMAP:";
            // 
            // lbServerImap
            // 
            this.lbServerImap.AutoSize = true;
            this.lbServerImap.Location = new System.Drawing.Point(22, 149);
            this.lbServerImap.Name = "lbServerImap";
            this.lbServerImap.Size = new System.Drawing.Size(78, 13);
            this.lbServerImap.TabIndex = 5;
            this.lbServerImap.Text = "Servidor IMAP:";
            // 
            // lbAutSmtp
            // 
            this.lbAutSmtp.AutoSize = true;
            this.lbAutSmtp.Location = new System.Drawing.Point(22, 124);
            this.lbAutSmtp.Name = "lbAutSmtp";
            this.lbAutSmtp.Size = new System.Drawing.Size(152, 13);
            this.lbAutSmtp.TabIndex = 4;
            this.lbAutSmtp.Text = "Forma de autenticação SMTP:";
            // 
            // lbServerSmtp
            // 
            this.lbServerSmtp.AutoSize = true;
            this.lbServerSmtp.Location = new System.Drawing.Point(22, 99);
            this.lbServerSmtp.Name = "lbServerSmtp";
            this.lbServerSmtp.Size = new System.Drawing.Size(82, 13);
            this.lbServerSmtp.TabIndex = 3;
            this.lbServerSmtp.Text = "Servidor SMTP:";
            // 
            // lbSubPasta
            // 
            this.lbSubPasta.AutoSize = true;
            this.lbSubPasta.Location = new System.Drawing.Point(22, 74);
            this.lbSubPasta.Name = "lbSubPasta";
            this.lbSubPasta.Size = new System.Drawing.Size(104, 13);
            this.lbSubPasta.TabIndex = 2;
            this.lbSubPasta.Text = "Sub-pasta enviados:";
            // 
            // lbEnderecoEmail
            // 
            this.lbEnderecoEmail.AutoSize = true;
            this.lbEnderecoEmail.Location = new System.Drawing.Point(22, 49);
            this.lbEnderecoEmail.Name = "lbEnderecoEmail";
            this.lbEnderecoEmail.Size = new System.Drawing.Size(101, 13);
            this.lbEnderecoEmail.TabIndex = 1;
            this.lbEnderecoEmail.Text = "Endereço de e-mail:";
            // 
            // lbUsuarioEmail
            // 
            this.lbUsuarioEmail.AutoSize = true;
            this.lbUsuarioEmail.Location = new System.Drawing.Point(22, 24);
            this.lbUsuarioEmail.Name = "lbUsuarioEmail";
            this.lbUsuarioEmail.Size = new System.Drawing.Size(46, 13);
            this.lbUsuarioEmail.TabIndex = 0;
            this.lbUsuarioEmail.Text = "Usuário:";
            // 
            // ucEmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbConfiguracaoEmail);
            this.Controls.Add(this.gbNotificar);
            this.Controls.Add(this.gbEnviar);
            this.Name = "ucEmail";
            this.gbNotificar.ResumeLayout(false);
            this.gbNotificar.PerformLayout();
            this.gbEnviar.ResumeLayout(false);
            this.gbEnviar.PerformLayout();
            this.gbConfiguracaoEmail.ResumeLayout(false);
            this.gbConfiguracaoEmail.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbNotificar;
        private System.Windows.Forms.CheckBox cbNotificarOcorrerErros;
        private System.Windows.Forms.CheckBox cbNotificarFinalizarDownload;
        private System.Windows.Forms.CheckBox cbNotificarIniciarDownload;
        private System.Windows.Forms.GroupBox gbEnviar;
        private System.Windows.Forms.TextBox txtEmailCC;
        private System.Windows.Forms.TextBox txtEmailPara;
        private System.Windows.Forms.Button btnEmailCC;
        private System.Windows.Forms.Button btnEmailPara;
        private System.Windows.Forms.GroupBox gbConfiguracaoEmail;
        private System.Windows.Forms.Label lbSenhaUsuario;
        private System.Windows.Forms.TextBox txtPortImap;
        private System.Windows.Forms.Label lbPortImap;
        private System.Windows.Forms.TextBox txtPortSmtp;
        private System.Windows.Forms.Label lbPortSmtp;
        private System.Windows.Forms.TextBox txtSenhaUsuario;
        private System.Windows.Forms.TextBox txtServerImap;
        private System.Windows.Forms.TextBox txtServerSmtp;
        private System.Windows.Forms.TextBox txtSubPasta;
        private System.Windows.Forms.TextBox txtEnderecoEmail;
        private System.Windows.Forms.TextBox txtUsuario;
        private System.Windows.Forms.ComboBox cbAutImap;
        private System.Windows.Forms.ComboBox cbAutSmtp;
        private System.Windows.Forms.Label lbAutImap;
        private System.Windows.Forms.Label lbServerImap;
        private System.Windows.Forms.Label lbAutSmtp;
        private System.Windows.Forms.Label lbServerSmtp;
        private System.Windows.Forms.Label lbSubPasta;
        private System.Windows.Forms.Label lbEnderecoEmail;
        private System.Windows.Forms.Label lbUsuarioEmail;
        private System.Windows.Forms.Button btnTestConexao;
    }
}
