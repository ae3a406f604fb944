using System;
using System.Windows.Forms;

namespace EditorLayouts.Procura
{
    /// <summary>
    /// Text search: finds the next or the previous occurrence from the caret, wrapping around the
    /// text, and selects it. Closing by the user only hides the window.
    /// </summary>
    public class frmLocalizar : Form
    {
        private TextBox txtProcurar;
        private Button btnProximo;
        private Button btnAnterior;
        private Label lblProcurar;
        private ScintillaNET.Scintilla iEditorScintilla { get; set; }
        private Localizador iLocalizador { get; set; }

        public frmLocalizar(ScintillaNET.Scintilla aEditorScintilla)
        {
            InitializeComponent();
            iEditorScintilla = aEditorScintilla;
            iLocalizador = new Localizador(iEditorScintilla);
        }

        private void procurar(bool abProximo)
        {
            PosicaoItemBusca lPosicao = iLocalizador.procurar(txtProcurar.Text, abProximo);
            if (lPosicao.isVazio())
            {
                MessageBox.Show("Texto não encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                iEditorScintilla.SetSelection(lPosicao.iiFinal, lPosicao.iiInicial);
                iEditorScintilla.ScrollCaret();
            }
        }

        private void btnProximo_Click(object sender, EventArgs e)
        {
            procurar(true);
        }

        private void btnAnterior_Click(object sender, EventArgs e)
        {
            procurar(false);
        }

        private void frmLocalizar_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void InitializeComponent()
        {
            this.lblProcurar = new System.Windows.Forms.Label();
            this.txtProcurar = new System.Windows.Forms.TextBox();
            this.btnProximo = new System.Windows.Forms.Button();
            this.btnAnterior = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblProcurar.AutoSize = true;
            this.lblProcurar.Location = new System.Drawing.Point(12, 15);
            this.lblProcurar.Name = "lblProcurar";
            this.lblProcurar.Text = "Texto:";
            this.txtProcurar.Location = new System.Drawing.Point(62, 12);
            this.txtProcurar.Name = "txtProcurar";
            this.txtProcurar.Size = new System.Drawing.Size(150, 20);
            this.txtProcurar.TabIndex = 0;
            this.btnProximo.Location = new System.Drawing.Point(231, 10);
            this.btnProximo.Name = "btnProximo";
            this.btnProximo.Size = new System.Drawing.Size(75, 23);
            this.btnProximo.TabIndex = 1;
            this.btnProximo.Text = "&Próximo";
            this.btnProximo.Click += new System.EventHandler(this.btnProximo_Click);
            this.btnAnterior.Location = new System.Drawing.Point(231, 39);
            this.btnAnterior.Name = "btnAnterior";
            this.btnAnterior.Size = new System.Drawing.Size(75, 23);
            this.btnAnterior.TabIndex = 2;
            this.btnAnterior.Text = "&Anterior";
            this.btnAnterior.Click += new System.EventHandler(this.btnAnterior_Click);
            this.AcceptButton = this.btnProximo;
            this.ClientSize = new System.Drawing.Size(312, 70);
            this.Controls.Add(this.lblProcurar);
            this.Controls.Add(this.txtProcurar);
            this.Controls.Add(this.btnProximo);
            this.Controls.Add(this.btnAnterior);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmLocalizar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Localizar";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLocalizar_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
