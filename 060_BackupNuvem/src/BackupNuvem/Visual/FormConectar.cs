using System;
using System.Drawing;
using System.Windows.Forms;
using BackupNuvem.Comum;

namespace BackupNuvem.Visual
{
    /// <summary>
    /// Login screen of the agent (written from its controller, ControleTelaConectar): the ODBC
    /// connection to use and the password of the user GERENTE. Conectar runs the controller's login
    /// and then starts and opens the main screen; Cancelar hands over to the controller's cancelar.
    /// </summary>
    public class FormConectar : Form
    {
        public ComboBox cmbConexoes;
        public TextBox txtSenha;
        public Button btnConectar;
        public Button btnCancelar;

        private ControleAplicacao iControleAplicacao;
        private ControleTelaConectar iControleTelaConectar;

        public FormConectar(ControleAplicacao aControleAplicacao, ControleTelaConectar aControleTelaConectar)
        {
            iControleAplicacao = aControleAplicacao;
            iControleTelaConectar = aControleTelaConectar;

            Label lblConexao = new Label { Text = "Conexão:", Location = new Point(12, 15), AutoSize = true };
            cmbConexoes = new ComboBox { Location = new Point(120, 12), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            Label lblSenha = new Label { Text = "Senha do GERENTE:", Location = new Point(12, 45), AutoSize = true };
            txtSenha = new TextBox { Location = new Point(120, 42), Size = new Size(200, 20), UseSystemPasswordChar = true };
            btnConectar = new Button { Text = "Conectar", Location = new Point(164, 75), Size = new Size(75, 23) };
            btnCancelar = new Button { Text = "Cancelar", Location = new Point(245, 75), Size = new Size(75, 23) };
            btnConectar.Click += btnConectar_Click;
            btnCancelar.Click += btnCancelar_Click;

            Controls.AddRange(new Control[] { lblConexao, cmbConexoes, lblSenha, txtSenha, btnConectar, btnCancelar });
            AcceptButton = btnConectar;
            CancelButton = btnCancelar;
            ClientSize = new Size(334, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Agente de Backup em Nuvem";
        }

        /// <summary>
        /// Selects the named connection in the combo; a name that is not listed fails.
        /// </summary>
        public Retorno selecionarConexao(string asConexao)
        {
            foreach (object loItem in cmbConexoes.Items)
            {
                if (Utils.compararString(loItem.ToString(), asConexao) == 0)
                {
                    cmbConexoes.SelectedItem = loItem;
                    return new Retorno(true);
                }
            }
            return new Retorno(false, "A conexão '" + asConexao + "' não está cadastrada.");
        }

        private void btnConectar_Click(object sender, EventArgs e)
        {
            Retorno loRetorno = iControleTelaConectar.login();

            // After an automatic start the main screen is already running in the tray.
            if (loRetorno.ibSucesso && !iControleAplicacao.ibIniciadoAutomatico)
                loRetorno = iControleAplicacao.inicializarTelaPrincipal();

            if (loRetorno.ibSucesso && !loRetorno.ibOperacaoAbortada)
            {
                iControleAplicacao.ibLogado = true;
                Hide();
                iControleAplicacao.abrirTelaPrincipal();
                if (loRetorno.iFocoTela != null)
                    loRetorno.iFocoTela.Activate();
            }
            else if (!loRetorno.ibOperacaoAbortada)
                MessageBox.Show(this, loRetorno.isMensagemRetorno, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            iControleTelaConectar.cancelar();
        }

        /// <summary>
        /// The agent ends with its login screen: it is only hidden while the agent runs, and closed
        /// when it is cancelled before a login or when the agent finishes.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Application.Exit();
        }
    }
}
