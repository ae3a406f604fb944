/*
 * Edits the startup type stored in atualizacoes_inicializacao.tipo and starts or stops the service
 * through a GerenciaServico instance. The constructor subscribes to that instance's status-change
 * event and starts its monitoring. Dispose stops the monitoring and removes the handler. Every
 * status change, button click or load re-queries the service, sets the buttons and
 * GerenciaStatus.ServicoIniciado, and the event path also raises NotificarMudancaStatusServico.
 * gravaDados writes nothing until carregaDados has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Criptografia;
using InterfaceAcoesADMManagedExports;
using System.ServiceProcess;

namespace wfa_gerenciador_atualizacoes
{
    public partial class ucInicializacao : ucBase
    {

        #region Properties

        public bool Automatica
        {
            get { return rbAutomatica.Checked; }
            // Sets both radio buttons so exactly one is checked.
            set
            {
                rbAutomatica.Checked = value;
                rbDesativada.Checked = !value;
            }
        }
        #endregion

        #region Event Handler
        public delegate void MudouStatusServico();

        /// <summary>
        /// Raised on the UI thread after the buttons have been refreshed for a new service status.
        /// </summary>
        public event MudouStatusServico NotificarMudancaStatusServico;
        #endregion

        public GerenciaServico gerenciaServico = new GerenciaServico();

        public ucInicializacao()
        {
            InitializeComponent();

            // Subscrever o evento de mudança de status
            gerenciaServico.StatusServicoMudou += GerenciaServico_StatusServicoMudou;

            // Iniciar monitoramento
            gerenciaServico.IniciarMonitoramento();
        }

        /// <summary>
        /// Switching options fires CheckedChanged on both radio buttons, so ItemModificado is
        /// reached twice per change.
        /// </summary>
        public override void defineEventoModifieds()
        {
            rbAutomatica.CheckedChanged += ItemModificado;
            rbDesativada.CheckedChanged += ItemModificado;
            base.defineEventoModifieds();
        }

        public override void carregaDados()
        {
            SelectDados = "select tipo from atualizacoes_inicializacao";

            DataTable dtTabela = getDadosTabela();

            // Only the text "1" means automatic; any other value of the first row selects
            // Desativada.
            Automatica = dtTabela.Rows[0]["tipo"].ToString().Equals("1");

            base.carregaDados();
            // Set only after the controls hold the stored value, which opens the gravaDados path.
            DadosCarregados = true;
        }

        public override void gravaDados()
        {

            // Without this, a save before loading would write the designer default, Desativada, as
            // tipo 0.
            if (!DadosCarregados) return;

            SqliteBuilderCommand Comando = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            Comando.Table.Add("atualizacoes_inicializacao");

            List<ColumnValues> Values = new List<ColumnValues>()
            {
                new ColumnValues() { Column = "tipo", Value = Automatica ? 1 : 0 }
            };

            Comando.Values = Values;

            ConexaoSQLite.ExecuteSQL(Comando);
            // Applies the startup type to the service itself after storing it.
            gerenciaServico.defineTipoInicializacao(Automatica);
        }

        #region Dados service

        public void defineBotoesServicoEnabled()
        {
            bool ServicoIniciado = false;

            ServicoIniciado = gerenciaServico.verificaServicoIniciado();

            btnIniciarServico.Enabled = !ServicoIniciado;
            btnPararServico.Enabled = ServicoIniciado;

            // Mirrors the state into GerenciaStatus so code outside this control can read it.
            GerenciaStatus.ServicoIniciado = ServicoIniciado;
        }

        #endregion

        #region ComponentEvents

        private void btnIniciarServico_Click(object sender, EventArgs e)
        {

            setCursorMouseAguardando();

            defineBotoesServicoEnabled();

            try
            {
                iniciaServico();


            }
            catch (Exception)
            {
                MessageBox.Show("Não foi possível incializar o serviço.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Re-queries after the attempt so the buttons show the real state whether starting
            // succeeded or failed.
            defineBotoesServicoEnabled();
            setCursorMouseNormal();

        }

        /// <summary>
        /// When caminho_rede parses to 1, the service account is first changed to the stored user
        /// and the decrypted password, both trimmed. Otherwise the service starts with its current
        /// account. An unparseable caminho_rede leaves 0.
        /// </summary>
        public void iniciaServico()
        {
            int UsarConfiguracaoAcessoRede;
            string Usuario;
            string Senha;
            Criptografia.Senha Cripto = new Criptografia.Senha();

            SelectDados = "select caminho_rede, usuario, senha from atualizacoes_configuracao";

            DataTable Dt = getDadosTabela();

            Usuario = Dt.Rows[0]["usuario"].ToString();
            Senha = Cripto.Descriptografa(Dt.Rows[0]["senha"].ToString());

            int.TryParse(Dt.Rows[0]["caminho_rede"].ToString(), out UsarConfiguracaoAcessoRede);
            if (UsarConfiguracaoAcessoRede.Equals(1))
            {
                gerenciaServico.AlterarServico(GerenciaServico.NomeServico, Usuario.Trim(), Senha.Trim(), UsarConfiguracaoAcessoRede);
            }

            
            gerenciaServico.IniciaServico();
        }


        private void btnPararServico_Click(object sender, EventArgs e)
        {

            setCursorMouseAguardando();

            try
            {
                gerenciaServico.PausaServico();
            }
            catch (Exception)
            {
                MessageBox.Show("Não foi possível parar o serviço.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Re-queries even after a failed stop so the buttons match the actual service state.
            defineBotoesServicoEnabled();
            setCursorMouseNormal();
        }

        private void ucInicializacao_Load(object sender, EventArgs e)
        {
            defineBotoesServicoEnabled();
        }
                
        public static bool getStatusIniciar()
        {
            // Returns false in every case and reads no state.
            return false;
        }

        /// <summary>
        /// The event can arrive off the UI thread, and controls may only be touched from the thread
        /// that created them. Invoke therefore runs the refresh and the notification there and
        /// waits for them to finish.
        /// </summary>
        private void GerenciaServico_StatusServicoMudou(object sender, ServiceStatusChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => {
                    defineBotoesServicoEnabled();
                    NotificarMudancaStatusServico?.Invoke();
                }));
            }
            else
            {
                defineBotoesServicoEnabled();
                NotificarMudancaStatusServico?.Invoke();
            }
        }
               
        #endregion

        #region Dispose
        /// <summary>
        /// Stops monitoring and detaches the handler before disposal so no status event reaches a
        /// disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Parar monitoramento antes de disposar
                if (gerenciaServico != null)
                {
                    gerenciaServico.PararMonitoramento();
                    gerenciaServico.StatusServicoMudou -= GerenciaServico_StatusServicoMudou;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
