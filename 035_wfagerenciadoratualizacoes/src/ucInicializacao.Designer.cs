namespace wfa_gerenciador_atualizacoes
{
    partial class ucInicializacao
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.gbInicializacaoTipo = new System.Windows.Forms.GroupBox();
            this.rbDesativada = new System.Windows.Forms.RadioButton();
            this.rbAutomatica = new System.Windows.Forms.RadioButton();
            this.gbIniciarParar = new System.Windows.Forms.GroupBox();
            this.btnPararServico = new System.Windows.Forms.Button();
            this.btnIniciarServico = new System.Windows.Forms.Button();
            this.gbInicializacaoTipo.SuspendLayout();
            this.gbIniciarParar.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbInicializacaoTipo
            // 
            this.gbInicializacaoTipo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInicializacaoTipo.Controls.Add(this.rbDesativada);
            this.gbInicializacaoTipo.Controls.Add(this.rbAutomatica);
            this.gbInicializacaoTipo.Location = new System.Drawing.Point(20, 13);
            this.gbInicializacaoTipo.Name = "gbInicializacaoTipo";
            this.gbInicializacaoTipo.Size = new System.Drawing.Size(504, 68);
            this.gbInicializacaoTipo.TabIndex = 0;
            this.gbInicializacaoTipo.TabStop = false;
            this.gbInicializacaoTipo.Text = "Tipo";
            // 
            // rbDesativada
            // 
            this.rbDesativada.AutoSize = true;
            this.rbDesativada.Checked = true;
            this.rbDesativada.Location = new System.Drawing.Point(22, 37);
            this.rbDesativada.Name = "rbDesativada";
            this.rbDesativada.Size = new System.Drawing.Size(79, 17);
            this.rbDesativada.TabIndex = 1;
            this.rbDesativada.TabStop = true;
            this.rbDesativada.Text = "Desativada";
            this.rbDesativada.UseVisualStyleBackColor = true;
            // 
            // rbAutomatica
            // 
            this.rbAutomatica.AutoSize = true;
            this.rbAutomatica.Location = new System.Drawing.Point(22, 20);
            this.rbAutomatica.Name = "rbAutomatica";
            this.rbAutomatica.Size = new System.Drawing.Size(78, 17);
            this.rbAutomatica.TabIndex = 0;
            this.rbAutomatica.Text = "Automática";
            this.rbAutomatica.UseVisualStyleBackColor = true;
            // 
            // gbIniciarParar
            // 
            this.gbIniciarParar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbIniciarParar.Controls.Add(this.btnPararServico);
            this.gbIniciarParar.Controls.Add(this.btnIniciarServico);
            this.gbIniciarParar.Location = new System.Drawing.Point(19, 98);
            this.gbIniciarParar.Name = "gbIniciarParar";
            this.gbIniciarParar.Size = new System.Drawing.Size(504, 55);
            this.gbIniciarParar.TabIndex = 1;
            this.gbIniciarParar.TabStop = false;
            this.gbIniciarParar.Text = "Iniciar/Parar agora";
            // 
            // btnPararServico
            // 
            this.btnPararServico.Location = new System.Drawing.Point(103, 20);
            this.btnPararServico.Name = "btnPararServico";
            this.btnPararServico.Size = new System.Drawing.Size(75, 25);
            this.btnPararServico.TabIndex = 1;
            this.btnPararServico.Text = "&Parar";
            this.btnPararServico.UseVisualStyleBackColor = true;
            this.btnPararServico.Click += new System.EventHandler(this.btnPararServico_Click);
            // 
            // btnIniciarServico
            // 
            this.btnIniciarServico.Location = new System.Drawing.Point(22, 20);
            this.btnIniciarServico.Name = "btnIniciarServico";
            this.btnIniciarServico.Size = new System.Drawing.Size(75, 25);
            this.btnIniciarServico.TabIndex = 0;
            this.btnIniciarServico.Text = "&Iniciar";
            this.btnIniciarServico.UseVisualStyleBackColor = true;
            this.btnIniciarServico.Click += new System.EventHandler(this.btnIniciarServico_Click);
            // 
            // ucInicializacao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbIniciarParar);
            this.Controls.Add(this.gbInicializacaoTipo);
            this.Name = "ucInicializacao";
            this.Load += new System.EventHandler(this.ucInicializacao_Load);
            this.gbInicializacaoTipo.ResumeLayout(false);
            this.gbInicializacaoTipo.PerformLayout();
            this.gbIniciarParar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbInicializacaoTipo;
        private System.Windows.Forms.GroupBox gbIniciarParar;
        private System.Windows.Forms.RadioButton rbDesativada;
        private System.Windows.Forms.RadioButton rbAutomatica;
        private System.Windows.Forms.Button btnPararServico;
        private System.Windows.Forms.Button btnIniciarServico;
    }
}
