namespace wfa_gerenciador_atualizacoes
{
    partial class ucConexao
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
            this.gbConfiguracaoProxy = new System.Windows.Forms.GroupBox();
            this.txtSenhaProxy = new System.Windows.Forms.TextBox();
            this.txtUsuarioProxy = new System.Windows.Forms.TextBox();
            this.txtPortaProxy = new System.Windows.Forms.TextBox();
            this.txtEnderecoProxy = new System.Windows.Forms.TextBox();
            this.lblSenha = new System.Windows.Forms.Label();
            this.lblUsuario = new System.Windows.Forms.Label();
            this.lblPorta = new System.Windows.Forms.Label();
            this.lblEndereco = new System.Windows.Forms.Label();
            this.cbUsaProxy = new System.Windows.Forms.CheckBox();
            this.gbConfiguracaoProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbConfiguracaoProxy
            // 
            this.gbConfiguracaoProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConfiguracaoProxy.Controls.Add(this.txtSenhaProxy);
            this.gbConfiguracaoProxy.Controls.Add(this.txtUsuarioProxy);
            this.gbConfiguracaoProxy.Controls.Add(this.txtPortaProxy);
            this.gbConfiguracaoProxy.Controls.Add(this.txtEnderecoProxy);
            this.gbConfiguracaoProxy.Controls.Add(this.lblSenha);
            this.gbConfiguracaoProxy.Controls.Add(this.lblUsuario);
            this.gbConfiguracaoProxy.Controls.Add(this.lblPorta);
            this.gbConfiguracaoProxy.Controls.Add(this.lblEndereco);
            this.gbConfiguracaoProxy.Controls.Add(this.cbUsaProxy);
            this.gbConfiguracaoProxy.Location = new System.Drawing.Point(20, 13);
            this.gbConfiguracaoProxy.Name = "gbConfiguracaoProxy";
            this.gbConfiguracaoProxy.Size = new System.Drawing.Size(510, 133);
            this.gbConfiguracaoProxy.TabIndex = 1;
            this.gbConfiguracaoProxy.TabStop = false;
            this.gbConfiguracaoProxy.Text = "      ";
            // 
            // txtSenhaProxy
            // 
            this.txtSenhaProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSenhaProxy.Location = new System.Drawing.Point(89, 99);
            this.txtSenhaProxy.Name = "txtSenhaProxy";
            this.txtSenhaProxy.PasswordChar = '*';
            this.txtSenhaProxy.Size = new System.Drawing.Size(415, 20);
            this.txtSenhaProxy.TabIndex = 9;
            // 
            // txtUsuarioProxy
            // 
            this.txtUsuarioProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsuarioProxy.Location = new System.Drawing.Point(89, 74);
            this.txtUsuarioProxy.Name = "txtUsuarioProxy";
            this.txtUsuarioProxy.Size = new System.Drawing.Size(415, 20);
            this.txtUsuarioProxy.TabIndex = 8;
            // 
            // txtPortaProxy
            // 
            this.txtPortaProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPortaProxy.Location = new System.Drawing.Point(89, 49);
            this.txtPortaProxy.Name = "txtPortaProxy";
            this.txtPortaProxy.Size = new System.Drawing.Size(72, 20);
            this.txtPortaProxy.TabIndex = 7;
            this.txtPortaProxy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPortaProxy_KeyPress);
            // 
            // txtEnderecoProxy
            // 
            this.txtEnderecoProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEnderecoProxy.Location = new System.Drawing.Point(89, 24);
            this.txtEnderecoProxy.Name = "txtEnderecoProxy";
            this.txtEnderecoProxy.Size = new System.Drawing.Size(415, 20);
            this.txtEnderecoProxy.TabIndex = 6;
            // 
            // lblSenha
            // 
            this.lblSenha.AutoSize = true;
            this.lblSenha.Location = new System.Drawing.Point(22, 103);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new System.Drawing.Size(41, 13);
            this.lblSenha.TabIndex = 5;
            this.lblSenha.Text = "Senha:";
            // 
            // lblUsuario
            // 
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Location = new System.Drawing.Point(22, 78);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(46, 13);
            this.lblUsuario.TabIndex = 4;
            this.lblUsuario.Text = "Usuário:";
            // 
            // lblPorta
            // 
            this.lblPorta.AutoSize = true;
            this.lblPorta.Location = new System.Drawing.Point(22, 53);
            this.lblPorta.Name = "lblPorta";
            this.lblPorta.Size = new System.Drawing.Size(35, 13);
            this.lblPorta.TabIndex = 3;
            this.lblPorta.Text = "Porta:";
            // 
            // lblEndereco
            // 
            this.lblEndereco.AutoSize = true;
            this.lblEndereco.Location = new System.Drawing.Point(22, 28);
            this.lblEndereco.Name = "lblEndereco";
            this.lblEndereco.Size = new System.Drawing.Size(56, 13);
            this.lblEndereco.TabIndex = 2;
            this.lblEndereco.Text = "Endereço:";
            // 
            // cbUsaProxy
            // 
            this.cbUsaProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUsaProxy.AutoSize = true;
            this.cbUsaProxy.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.cbUsaProxy.Location = new System.Drawing.Point(13, 2);
            this.cbUsaProxy.Name = "cbUsaProxy";
            this.cbUsaProxy.Size = new System.Drawing.Size(187, 17);
            this.cbUsaProxy.TabIndex = 1;
            this.cbUsaProxy.Text = "Configuração do servidor de proxy";
            this.cbUsaProxy.UseVisualStyleBackColor = false;
            this.cbUsaProxy.CheckedChanged += new System.EventHandler(this.cbUsaProxy_CheckedChanged);
            // 
            // ucConexao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbConfiguracaoProxy);
            this.Name = "ucConexao";
            this.gbConfiguracaoProxy.ResumeLayout(false);
            this.gbConfiguracaoProxy.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbConfiguracaoProxy;
        private System.Windows.Forms.TextBox txtSenhaProxy;
        private System.Windows.Forms.TextBox txtUsuarioProxy;
        private System.Windows.Forms.TextBox txtPortaProxy;
        private System.Windows.Forms.TextBox txtEnderecoProxy;
        private System.Windows.Forms.Label lblSenha;
        private System.Windows.Forms.Label lblUsuario;
        private System.Windows.Forms.Label lblPorta;
        private System.Windows.Forms.Label lblEndereco;
        private System.Windows.Forms.CheckBox cbUsaProxy;
    }
}
