using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EstruturaDocumentsOnvio
{
    /// <summary>
    /// Folder picker over the folders Controle holds: open a folder (button or double-click), back
    /// to the parent, refresh and create a folder in the current one. "Selecionar" puts the chosen
    /// folder's path in Controle.isPathPastaSelecionada and closes with OK; "Cancelar" closes with
    /// Cancel. A failed step is shown in a message box and the grid stays as it was.
    /// </summary>
    public class FormPrincipal : Form
    {
        private readonly Controle iControle;
        private readonly Label lblCaminho = new Label();
        private readonly DataGridView gridPastas = new DataGridView();
        private readonly TextBox txtNovaPasta = new TextBox();
        private readonly Button btnVoltar = new Button();

        public FormPrincipal(Controle aControle)
        {
            iControle = aControle;
            Text = "Selecionar pasta";
            ClientSize = new Size(560, 430);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            lblCaminho.SetBounds(12, 16, 365, 20);
            gridPastas.Name = "gridPastas";
            gridPastas.SetBounds(12, 44, 536, 300);
            gridPastas.ReadOnly = true;
            gridPastas.AllowUserToAddRows = false;
            gridPastas.AllowUserToDeleteRows = false;
            gridPastas.RowHeadersVisible = false;
            gridPastas.MultiSelect = false;
            gridPastas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridPastas.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridPastas.Columns.Add("name", "Pasta");
            gridPastas.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) abrirPasta(); };
            txtNovaPasta.Name = "txtNovaPasta";
            txtNovaPasta.SetBounds(12, 356, 450, 23);

            adicionarBotao(btnVoltar, "btnVoltar", "&Voltar", 383, 12, (s, e) => executar(iControle.voltarPastaPai()));
            adicionarBotao(new Button(), "btnAtualizar", "&Atualizar", 468, 12, (s, e) => executar(iControle.atualizar()));
            adicionarBotao(new Button(), "btnCriarPasta", "&Criar pasta", 468, 355, (s, e) => criarPasta());
            adicionarBotao(new Button(), "btnAbrir", "A&brir", 298, 392, (s, e) => abrirPasta());
            adicionarBotao(new Button(), "btnSelecionar", "&Selecionar", 383, 392, (s, e) => selecionar());
            Button btnCancelar = new Button { DialogResult = DialogResult.Cancel };
            adicionarBotao(btnCancelar, "btnCancelar", "Cancelar", 468, 392, null);
            CancelButton = btnCancelar;
            Controls.AddRange(new Control[] { lblCaminho, gridPastas, txtNovaPasta });
        }

        private void adicionarBotao(Button aBotao, string asNome, string asTexto, int aiX, int aiY, EventHandler aAcao)
        {
            aBotao.Name = asNome;
            aBotao.Text = asTexto;
            aBotao.SetBounds(aiX, aiY, 80, 26);
            if (aAcao != null)
                aBotao.Click += aAcao;
            Controls.Add(aBotao);
        }

        public void montarGridPastas(List<DadosPasta> aListaPastas)
        {
            string lsPath = iControle.montaPathPastaAtual();
            lblCaminho.Text = "/" + lsPath;
            // At the root there is no parent to go back to (Controle.voltarPastaPai needs one).
            btnVoltar.Enabled = lsPath.Length > 0;
            gridPastas.Rows.Clear();
            foreach (DadosPasta pasta in aListaPastas)
            {
                int liLinha = gridPastas.Rows.Add(pasta.name);
                gridPastas.Rows[liLinha].Tag = pasta;
            }
        }

        private DadosPasta pastaSelecionada()
        {
            return gridPastas.CurrentRow?.Tag as DadosPasta;
        }

        private void executar(Retorno aRetorno)
        {
            if (aRetorno.sucesso)
                montarGridPastas(iControle.iListaPastasTela);
            else
                MessageBox.Show(aRetorno.mensagem, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void abrirPasta()
        {
            DadosPasta pasta = pastaSelecionada();
            if (pasta != null)
                executar(iControle.navegarPasta(pasta.id));
        }

        private void criarPasta()
        {
            string lsNome = txtNovaPasta.Text.Trim();
            if (lsNome.Length == 0 || !Controle.validarCaracteres(lsNome))
                return;
            if (iControle.pastaJaExiste(lsNome).sucesso)
            {
                MessageBox.Show("A pasta " + lsNome + " já existe.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Retorno retorno = iControle.possuiPermissaoCriarPasta(lsNome);
            if (!retorno.sucesso && retorno.mensagem == null)
                retorno.mensagem = "Sem permissão para criar a pasta " + lsNome + ".";
            if (retorno.sucesso)
                retorno = iControle.criarPasta(lsNome);
            if (retorno.sucesso)
            {
                txtNovaPasta.Clear();
                retorno = iControle.atualizar();
            }
            executar(retorno);
        }

        private void selecionar()
        {
            DadosPasta pasta = pastaSelecionada();
            if (pasta == null || !Controle.validarCaracteres(pasta.name, true))
                return;
            iControle.isPathPastaSelecionada = iControle.montaPathPastaAtual() + pasta.name;
            DialogResult = DialogResult.OK;
        }
    }
}
