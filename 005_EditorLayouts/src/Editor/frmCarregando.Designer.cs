namespace EditorLayouts.Editor {
partial class frmCarregando {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
            this.lblArquivo = new System.Windows.Forms.Label();
            this.pbArquivo = new System.Windows.Forms.ProgressBar();
            this.lblCarregado = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblArquivo
            // 
            this.lblArquivo.AutoSize = true;
            this.lblArquivo.Location = new System.Drawing.Point(13, 9);
            this.lblArquivo.Name = "lblArquivo";
            this.lblArquivo.Size = new System.Drawing.Size(104, 13);
            this.lblArquivo.TabIndex = 0;
            this.lblArquivo.Text = "Carregando Arquivo:";
            // 
            // pbArquivo
            // 
            this.pbArquivo.Location = new System.Drawing.Point(16, 51);
            this.pbArquivo.Name = "pbArquivo";
            this.pbArquivo.Size = new System.Drawing.Size(341, 23);
            this.pbArquivo.TabIndex = 1;
            // 
            // lblCarregado
            // 
            this.lblCarregado.AutoSize = true;
            this.lblCarregado.Location = new System.Drawing.Point(13, 33);
            this.lblCarregado.Name = "lblCarregado";
            this.lblCarregado.Size = new System.Drawing.Size(93, 13);
            this.lblCarregado.TabIndex = 2;
            this.lblCarregado.Text = "Carregado {} de {}";
            // 
            // frmCarregando
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 84);
            this.Controls.Add(this.lblCarregado);
            this.Controls.Add(this.pbArquivo);
            this.Controls.Add(this.lblArquivo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmCarregando";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Carregando Arquivo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCarregando_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCarregando_FormClosed);
            this.Shown += new System.EventHandler(this.frmCarregando_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblArquivo;
    private System.Windows.Forms.ProgressBar pbArquivo;
    private System.Windows.Forms.Label lblCarregado;
}
}
