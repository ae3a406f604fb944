/*
 * Shows the progress of loading a file and, in a second mode, a notice while a file is copied.
 * setArquivo stores the file's total size, setValorProgresso then turns bytes read into a label
 * and a 0–100 bar, and setCopiandoArquivo hides the bar and keeps a cancellation source. While
 * shown the form disables its owner and re-enables it once closed, and closing is refused until
 * ibFechar is true.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EditorLayouts.Util;

namespace EditorLayouts.Editor
{
    public partial class frmCarregando : Form
    {
        /// <summary>
        /// Denominator for setValorProgresso; set by setArquivo, which must run first.
        /// </summary>
        long ilTamanhoTotal { get; set; }
        string isTamanhoTotal { get; set; }
        /// <summary>
        /// When true, FormClosing lets the close go ahead without asking.
        /// </summary>
        public bool ibFechar { get; set; }

        bool ibCopiandoArquivo { get; set; }

        string isMensagemArquivo { get; set; }
        string isMensagemProgresso { get; set; }
        string isMensagemFechar { get; set; }

        CancellationTokenSource iCancelToken { get; set; }
        public frmCarregando() {
            InitializeComponent();

            pbArquivo.Minimum = 0;
            pbArquivo.Maximum = 100;

            this.Text = "Carregando Arquivo";

            isMensagemArquivo = "Carregando Arquivo: ";
            isMensagemProgresso = "Carregado ";
            isMensagemFechar = "Deseja Cancelar a abertura do arquivo ?";
        }

        public void setArquivo(string asNome, long alTotal) {
            ibCopiandoArquivo = false;

            pbArquivo.Visible = true;
            this.Text = "Carregando Arquivo";

            lblArquivo.Text = isMensagemArquivo + Path.GetFileName(asNome);

            ilTamanhoTotal = alTotal;

            isTamanhoTotal = UtilEditor.FormatarTamanho(alTotal);
        }
        public void setCopiandoArquivo(string asNome, CancellationTokenSource aCancelToken) {
            this.Text = "Aviso";

            lblArquivo.Text = "Aguarde. Copiando o arquivo" + Path.GetFileName(asNome) + " para o Domínio Web.";

            lblCarregado.Text = "";

            ibCopiandoArquivo = true;

            pbArquivo.Visible = false;

            // Cancelled only from FormClosing, and only while in copy mode.
            iCancelToken = aCancelToken;
        }

        public void setValorProgresso(long alLido) {
            // Fraction of the file read, e.g. 512 of 2048 bytes gives 0.25, shown as 25.
            double ldValor = ((double) alLido / (double) ilTamanhoTotal);

            lblCarregado.Text = isMensagemProgresso + UtilEditor.FormatarTamanho(alLido) + " de " + isTamanhoTotal;

            ldValor = ldValor * 100;

            // A zero or negative value leaves the bar where it was.
            if (ldValor > 0) {
                pbArquivo.Value = (int)ldValor;
            }
        }

        private void frmCarregando_FormClosed(object sender, FormClosedEventArgs e) {
            if(this.Owner != null) {
                this.Owner.Enabled = true;
            }
        }

        private void frmCarregando_Shown(object sender, EventArgs e) {
            if (this.Owner != null) {
                this.Owner.Enabled = false;
            }
        }

        private void frmCarregando_FormClosing(object sender, FormClosingEventArgs e) {
            if (!ibFechar) {
                if(MessageBox.Show(isMensagemFechar, Owner != null ? Owner.Text : this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    if (ibCopiandoArquivo) {
                        iCancelToken.Cancel();
                    }
                    ibFechar = true;
                }
                // Even after Yes this close is cancelled; the set ibFechar lets the next Close
                // through.
                e.Cancel = true;
            }
        }
    }
}
