using System;
using System.Windows.Forms;

namespace EditorLayouts.Procura
{
    /// <summary>
    /// Go to line: the number runs from 1 to the editor's line count, so a number past the end
    /// stands for the last line. OK puts the caret at the start of that line.
    /// </summary>
    public class frmIrParaLinha : Form
    {
        private NumericUpDown nudLinha;
        private Button btnOk;
        private Button btnCancelar;
        private Label lblLinha;
        private ScintillaNET.Scintilla iEditorScintilla { get; set; }

        public frmIrParaLinha(ScintillaNET.Scintilla aEditorScintilla)
        {
            InitializeComponent();
            iEditorScintilla = aEditorScintilla;
            nudLinha.Maximum = iEditorScintilla.Lines.Count;
            nudLinha.Value = iEditorScintilla.CurrentLine + 1;
            lblLinha.Text = "Linha (1 - " + iEditorScintilla.Lines.Count + "):";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            iEditorScintilla.GotoPosition(iEditorScintilla.Lines[(int)nudLinha.Value - 1].Position);
            Close();
        }

        private void InitializeComponent()
        {
            this.lblLinha = new System.Windows.Forms.Label();
            this.nudLinha = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudLinha)).BeginInit();
            this.SuspendLayout();
            this.lblLinha.AutoSize = true;
            this.lblLinha.Location = new System.Drawing.Point(12, 9);
            this.lblLinha.Name = "lblLinha";
            this.nudLinha.Location = new System.Drawing.Point(15, 28);
            this.nudLinha.Minimum = 1;
            this.nudLinha.Name = "nudLinha";
            this.nudLinha.Size = new System.Drawing.Size(210, 20);
            this.nudLinha.TabIndex = 0;
            this.btnOk.Location = new System.Drawing.Point(69, 58);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(150, 58);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 2;
            this.btnCancelar.Text = "&Cancelar";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(240, 92);
            this.Controls.Add(this.lblLinha);
            this.Controls.Add(this.nudLinha);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmIrParaLinha";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ir para linha";
            ((System.ComponentModel.ISupportInitialize)(this.nudLinha)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
