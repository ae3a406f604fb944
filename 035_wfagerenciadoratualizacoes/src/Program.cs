using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    static class Program
    {
        /// <summary>
        /// Opens the service's database (DadosUtilitarios.db3 beside the program, as the service
        /// has it), moves the old registry settings in once, and shows the settings screens.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                if (!ConexaoSQLite.Conecta(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DadosUtilitarios.db3")))
                    return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Gerenciador de Atualizações", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            new ImportaDados().VerificaImportarRegistro();
            Application.Run(new FormPrincipal());
        }
    }

    /// <summary>
    /// Main window: one tab per screen and a button that saves the screens that were opened, in
    /// tab order, stopping at the first that fails its checks.
    /// </summary>
    public class FormPrincipal : Form
    {
        public readonly ucInicializacao Inicializacao = new ucInicializacao();
        public readonly ucConfiguracao Configuracao = new ucConfiguracao();
        public readonly ucConexao Conexao = new ucConexao();
        public readonly ucEmail Email = new ucEmail();
        public readonly ucDownload Download = new ucDownload();
        public readonly ucHistorico Historico = new ucHistorico();
        public readonly TabControl Abas = new TabControl { Dock = DockStyle.Fill };
        public readonly Button BtnGravar = new Button { Text = "Gravar", Dock = DockStyle.Bottom, Enabled = false };

        public FormPrincipal()
        {
            Text = "Gerenciador de Atualizações";
            ClientSize = new Size(560, 600);
            Historico.gerenciaServico = Inicializacao.gerenciaServico;
            Historico.uc_Download = Download;
            string[] titulos = { "Inicialização", "Configuração", "Conexão", "E-mail", "Download", "Histórico" };
            ucBase[] telas = { Inicializacao, Configuracao, Conexao, Email, Download, Historico };
            for (int i = 0; i < telas.Length; i++)
            {
                var aba = new TabPage(titulos[i]);
                telas[i].Dock = DockStyle.Fill;
                telas[i].Modified += (s, e) => BtnGravar.Enabled = true;
                aba.Controls.Add(telas[i]);
                Abas.TabPages.Add(aba);
            }
            BtnGravar.Click += (s, e) => BtnGravar.Enabled = !Gravar();
            Controls.Add(Abas);
            Controls.Add(BtnGravar);
            Load += (s, e) => { Download.iniciaThreads(); Historico.iniciaThreads(); };
            FormClosed += (s, e) => GerenciaStatus.ExecutaThread = false;
        }

        public bool Gravar()
        {
            foreach (ucBase tela in new ucBase[] { Inicializacao, Configuracao, Conexao, Email })
            {
                if (!tela.DadosCarregados)
                    continue;
                if (!tela.validaDados())
                    return false;
                tela.gravaDados();
                if (tela.ErroGravar)
                {
                    Abas.SelectedTab = (TabPage)tela.Parent;
                    return false;
                }
            }
            return true;
        }
    }
}
