/*
 * Coordinates the main form 꼄 with the records that are read and written through contexto.껙(),
 * with the 꼓 service object and with the form's two workers, 껨껝 and 껨껂. Inicializar creates
 * Servico, agendador and listas, loads every record with CarregarDados, checks the client with
 * ValidarCliente and starts the workers. It must run before Salvar, SelecionarBackup and the other
 * calls that use those objects. Salvar chains validation, station confirmation, service
 * configuration and storage. Most multi-step methods here run a step only while the previous 꺙
 * reported success through 꺢(). Agenda, Configuracoes, ConfiguracaoNotificacoes and Internet are
 * added to the form collections 껨껠, 껨껨, 껨꼊 and 껨껽, so the form edits those objects directly, and
 * the EndEdit calls commit pending edits before validation. Backup rows travel from
 * CarregarBackups through ReportProgress into AtualizarGrades, which keeps the last ListasBackup
 * for the row-index actions.
 */
using BackupNuvem;
using BackupNuvem.Banco;
using Newtonsoft.Json;
using SolutionCenterComponents.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace 꺢
{
    public class ControladorPrincipal
    {
        /// <summary>
        /// Reduces the path to its root and removes a.i.껀() from it to get a device name. It asks
        /// QueryDosDevice for that device's target and returns true only when the target text
        /// starts with a.i.꺺껰(). ValidarCaminhos uses it to refuse such a temporary folder. The
        /// return value of QueryDosDevice is not checked, so the answer rests only on what ends up
        /// in the buffer.
        /// </summary>
        public static bool EhUnidadeVirtual(string caminho)
        {
            // The capacity 250 must stay equal to the size argument passed to QueryDosDevice
            // below, because the native call may write up to that many characters into the
            // marshalled buffer.
            StringBuilder dispositivo = new StringBuilder(250);
            string unidade = null;
            try
            {
                unidade = Path.GetPathRoot(caminho).Replace(a.i.껀(), a.i.껮());
            }
            catch (ArgumentException)
            {
                // Path.GetPathRoot throws ArgumentException for paths with invalid characters;
                // such a path is reported as not virtual instead of breaking the caller's
                // validation chain.
                return false;
            }
            QueryDosDevice(unidade, dispositivo, 250);
            if (dispositivo.ToString().StartsWith(a.i.꺺껰()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used by ValidarCaminhos to refuse a temporary folder that lies on a network path.
        /// </summary>
        [DllImport("shlwapi.dll")]
        public static extern bool PathIsNetworkPath(string caminho);

        /// <summary>
        /// Writes into dispositivo the target path that the given DOS device name maps to.
        /// SetLastError keeps the native error code available through Marshal.GetLastWin32Error,
        /// but this class does not read it.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint QueryDosDevice(string unidade, StringBuilder dispositivo, int tamanho);

        /// <summary>
        /// Set to true by ReprocessarBackup and RetomarEnvio after they rewrite a backup record;
        /// nothing in this class reads it or resets it.
        /// </summary>
        bool recarregarBackups = false;
        public bool RecarregarBackups
        {
            get { return recarregarBackups; }
            set { recarregarBackups = value; }
        }
        꼄 formulario;
        public 꼄 Formulario
        {
            get { return formulario; }
            set { formulario = value; }
        }
        꼓 servico;
        public 꼓 Servico
        {
            get { return servico; }
            set { servico = value; }
        }
        /// <summary>
        /// While true, HabilitarSalvar leaves the save control 껠꼐 disabled; nothing in this class
        /// assigns it.
        /// </summary>
        bool carregando;
        public bool Carregando
        {
            get { return carregando; }
            set { carregando = value; }
        }
        /// <summary>
        /// First filled by CarregarDados from storage, then replaced in ValidarCliente by the
        /// deserialized server reply. While it is null, EstacaoAtiva reports an inactive station
        /// and ValidarCliente sends -1 to 껬.꺢.
        /// </summary>
        BackupNuvem.Banco.DadosCliente cliente = null;
        public DadosCliente Cliente
        {
            get { return cliente; }
            set { cliente = value; }
        }
        BackupNuvem.Banco.DadosInternet internet;
        public BackupNuvem.Banco.DadosInternet Internet
        {
            get { return internet; }
            set { internet = value; }
        }
        BackupNuvem.Banco.DadosAgenda agenda = null;
        public BackupNuvem.Banco.DadosAgenda Agenda
        {
            get { return agenda; }
            set { agenda = value; }
        }
        BackupNuvem.Banco.DadosConfiguracoes configuracoes = null;
        public BackupNuvem.Banco.DadosConfiguracoes Configuracoes
        {
            get { return configuracoes; }
            set { configuracoes = value; }
        }
        /// <summary>
        /// Stays null until a station record exists. GravarDados creates one named after
        /// Environment.MachineName on the first successful save. While it is null, Inicializar
        /// clears the temporary and local-copy paths and Exibir enables saving.
        /// </summary>
        BackupNuvem.Banco.DadosEstacaoVinculada estacaoVinculada = null;
        public BackupNuvem.Banco.DadosEstacaoVinculada EstacaoVinculada
        {
            get { return estacaoVinculada; }
            set { estacaoVinculada = value; }
        }
        BackupNuvem.Banco.DadosConfiguracaoNotificacoes configuracaoNotificacoes = null;
        public BackupNuvem.Banco.DadosConfiguracaoNotificacoes ConfiguracaoNotificacoes
        {
            get { return configuracaoNotificacoes; }
            set { configuracaoNotificacoes = value; }
        }

        /// <summary>
        /// Holds the last ListasBackup received by AtualizarGrades. SelecionarBackup,
        /// ReprocessarBackup and RetomarEnvio index its EmAndamento list with a grid row index, so
        /// it has to be the list the in-progress grid was last bound to.
        /// </summary>
        ListasBackup listas;
        꺖 contexto;
        꺚 agendador;

        /// <summary>
        /// Only the context and the form are set here. Servico, agendador and listas stay null
        /// until Inicializar runs.
        /// </summary>
        public ControladorPrincipal(꺖 contextoAplicacao)
        {
            contexto = contextoAplicacao;
            this.Formulario = new 꼄(contextoAplicacao, this);
        }

        /// <summary>
        /// Runs the start-up chain: service check (Servico.껠), context step (contexto.꼇), record
        /// loading, client validation, then the workers. The first failure skips everything after
        /// it except the final DesabilitarSalvar. The returned 꺙 lets the caller see whether
        /// start-up completed.
        /// </summary>
        public 꺙 Inicializar()
        {
            ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC conexao = (ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)contexto.꺢();
            껬.꺢(conexao.VerificaTipoConexao(껬.껙()));

            this.Formulario.Text = 껬.껝();
            this.Formulario.껠껢.Text = 껬.껙();

            this.Servico = new 꼓(contexto.껙());
            agendador = new 꺚(contexto.꺢());
            listas = new ListasBackup();

            꺙 resultado = Servico.껠();
            if (resultado.꺢())
            {
                resultado = contexto.꼇();
            }
            if (resultado.꺢())
            {
                resultado = this.CarregarDados();
            }
            if (resultado.꺢())
            {
                resultado = ValidarCliente();
                // A 꺼() code of -2 comes only from the WebException branch of ValidarCliente. It
                // is turned into success so the workers still start when the server cannot be
                // reached, and the code is kept so the block below can warn about it.
                if (resultado.꺼() == -2)
                {
                    resultado.꺢(true);
                }
            }
            if (resultado.꺢())
            {
                this.IniciarTarefas();
            }
            if (resultado.꺢() && !resultado.껓())
            {
                if (resultado.꺼() == -2)
                {
                    // With no server answer and no active station (no linked station, no client,
                    // or a contract state other than 1), the user is warned and pointed at page
                    // 껠꼍. contexto.꺺(false) is then called, the same call VerificarConexao makes
                    // when its check throws.
                    if (!this.EstacaoAtiva())
                    {
                        MessageBox.Show(resultado.껙(), a.i.껙껪(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꼍));
                        contexto.꺺(false);
                    }
                }
                else
                {
                    // Without a linked station, enabled temporary and local-copy paths are cleared
                    // both in Configuracoes and in their text boxes, and focus is pointed at the
                    // configuration page. The second warning appears only while resultado.꺺() is
                    // still null after the first block.
                    if (EstacaoVinculada == null && Configuracoes.definirCaminhoTemporario == 1)
                    {
                        Configuracoes.caminhoTemporario = a.i.껮();
                        this.Formulario.껨꺥.Text = a.i.껮();
                        MessageBox.Show(a.i.꺺껊(), a.i.껙껪(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                    }

                    if (EstacaoVinculada == null && Configuracoes.salvarCopiaLocal == 1)
                    {
                        Configuracoes.caminhoCopiaLocal = a.i.껮();
                        this.Formulario.껠껴.Text = a.i.껮();
                        if (resultado.꺺() == null)
                        {
                            MessageBox.Show(a.i.꺺껭(), a.i.껙껪(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껴));
                        }
                    }
                }
            }
            // Saving starts disabled after start-up whatever the outcome, so loading the records
            // never leaves a save pending.
            this.DesabilitarSalvar();

            return resultado;
        }

        /// <summary>
        /// Stops the service only when Servico.꺼() is true. The workers are stopped and the form is
        /// closed only on success, so a failed stop leaves both running and the caller can retry.
        /// </summary>
        public 꺙 Encerrar()
        {
            꺙 resultado = new 꺙(true);

            try
            {
                if (Servico != null && Servico.꺼())
                {
                    resultado = Servico.껙();
                }
            }
            catch
            {
                // An exception from the service call is logged through 껫.껙 and becomes a failed 꺙,
                // which keeps the form open.
                resultado = 껫.껙(contexto.꺢(), a.i.꺺꺘());
            }

            if (resultado.꺢())
            {
                this.PararTarefas();
                this.Formulario.Close();
            }

            return resultado;
        }

        /// <summary>
        /// Shows and focuses the form. Saving is enabled when there is no linked station or when
        /// the 꺤.꺢 comparison between 꺫.껙(a.i.껻(), 1) and 껬.껙() is nonzero. IniciarServico requires
        /// the opposite case, where that comparison returns 0, so at most one of the two paths is
        /// open.
        /// </summary>
        public void Exibir()
        {
            this.Formulario.Show();
            this.Formulario.Activate();
            if (EstacaoVinculada == null || 꺤.꺢(꺫.껙(a.i.껻(), 1), 껬.껙()) != 0)
            {
                this.HabilitarSalvar();
            }
            else
            {
                this.DesabilitarSalvar();
            }
        }

        /// <summary>
        /// Hides the window and shows the balloon of 껨꼋 for 5000 milliseconds, so the user can see
        /// where the program went.
        /// </summary>
        public void Ocultar()
        {
            this.Formulario.Hide();
            this.Formulario.껨꼋.ShowBalloonTip(5000);
        }

        /// <summary>
        /// Loads, in this order, the schedule, the settings, the notifications, the internet
        /// settings, the client and the linked station, stopping at the first failure. Client and
        /// station come straight from contexto.껙(). Exceptions in those steps are logged and
        /// returned as a failed 꺙.
        /// </summary>
        public 꺙 CarregarDados()
        {
            꺙 resultado = new 꺙();

            resultado = this.CarregarAgenda();
            if (resultado.꺢())
            {
                resultado = this.CarregarConfiguracoes();
            }
            if (resultado.꺢())
            {
                resultado = this.CarregarNotificacoes();
            }
            if (resultado.꺢())
            {
                resultado = this.CarregarInternet();
            }
            if (resultado.꺢())
            {
                try
                {
                    this.Cliente = contexto.껙().껠();
                }
                catch
                {
                    resultado = 껫.껙(contexto.꺢(), a.i.꺺껛());
                }
            }
            if (resultado.꺢())
            {
                try
                {
                    this.EstacaoVinculada = contexto.껙().껓();
                    if (EstacaoVinculada != null)
                    {
                        // modoInicializacao 1 checks 껠꺞 and 0 checks 껠꺵. Any other value leaves
                        // both unchecked, and GravarDados then stores 0.
                        this.Formulario.껠꺞.Checked = (EstacaoVinculada.modoInicializacao == 1);
                        this.Formulario.껠꺵.Checked = (EstacaoVinculada.modoInicializacao == 0);
                        // With a linked station, either 껠꺞 checked or contexto.꺼() true, a client
                        // whose contract state is 1 and a service for which Servico.꺼() is false,
                        // loading also starts the service. A failed start only shows a message; it
                        // does not fail the load.
                        if (this.Formulario.껠꺞.Checked || contexto.꺼())
                        {
                            if (Cliente != null && Cliente.situacaoContrato == 1 && !Servico.꺼())
                            {
                                꺙 inicio = Servico.꺢();
                                if (!inicio.꺢())
                                {
                                    MessageBox.Show(this.Formulario, a.i.꺺껖() + inicio.껙(), a.i.꺼껙(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    resultado = 껫.껙(contexto.꺢(), a.i.꺺껟());
                }
            }

            return resultado;
        }

        /// <summary>
        /// Empties all four form collections before reloading. Each Carregar step clears its own
        /// collection again, but this way a step that is skipped after an earlier failure leaves an
        /// empty collection instead of stale data.
        /// </summary>
        public 꺙 RecarregarDados()
        {
            this.Formulario.껨껠.Clear();
            this.Formulario.껨껨.Clear();
            this.Formulario.껨꼊.Clear();
            this.Formulario.껨껽.Clear();

            꺙 resultado = this.CarregarDados();
            this.DesabilitarSalvar();
            return resultado;
        }

        /// <summary>
        /// Validates, asks for confirmation, configures the service and only then stores the
        /// records. The schedule is scheduled again only when Agenda.꺢 returns true for the copy
        /// stored before this save.
        /// </summary>
        public 꺙 Salvar()
        {
            꺙 resultado;
            BackupNuvem.Banco.DadosAgenda agendaAnterior = null;

            resultado = ValidarDados();
            if (resultado.꺢())
            {
                resultado = ConfirmarEstacao();
            }
            if (resultado.꺢())
            {
                resultado = ConfigurarServico();
            }

            try
            {
                // The stored schedule is read before GravarDados overwrites it, and even when an
                // earlier step failed. A read failure is only logged, and agendaAnterior stays
                // null for the comparison below.
                agendaAnterior = contexto.껙().꺢();
            }
            catch
            {
                껫.꺢(contexto.꺢(), a.i.꺺껺());
            }

            if (resultado.꺢())
            {
                resultado = GravarDados();
            }

            if (resultado.꺢())
            {
                if (Agenda.꺢(agendaAnterior))
                {
                    resultado = agendador.껙();
                }
                this.DesabilitarSalvar();
            }

            return resultado;
        }

        /// <summary>
        /// Validation order: schedule, settings, notifications, internet connection, then station
        /// ownership. The first failing check decides the message and the focus target.
        /// </summary>
        private 꺙 ValidarDados()
        {
            꺙 resultado = this.ValidarAgenda();
            if (resultado.꺢())
            {
                resultado = ValidarConfiguracoes();
            }
            if (resultado.꺢())
            {
                resultado = ValidarNotificacoes();
            }
            if (resultado.꺢())
            {
                resultado = this.ValidarConexaoInternet();
            }
            if (resultado.꺢())
            {
                resultado = VerificarEstacaoVinculada();
            }

            return resultado;
        }

        /// <summary>
        /// Checks the schedule hours first. It then compares the machine name with the first cell
        /// of the first row returned by the a.i.꺺껕() query. On a match the user must confirm;
        /// answering No returns failure with 껙(true) set.
        /// </summary>
        private 꺙 ConfirmarEstacao()
        {
            꺙 resultado;
            try
            {
                resultado = ValidarHorarioAgenda();
                if (resultado.꺢())
                {
                    String estacao = System.Environment.MachineName;
                    String estacaoBanco;
                    ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
                    comando.CommandModel = a.i.꺺껕();
                    using (DataTable tabela = ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)contexto.꺢()).GetDataTable(comando, a.i.꺺꼇(), false))
                    {
                        // An empty result makes Rows[0] throw. The catch below turns that into the
                        // logged a.i.꺺꼎() failure.
                        estacaoBanco = tabela.Rows[0][0].ToString();
                    }
                    if (꺤.꺢(estacao, estacaoBanco) == 0 && CaixaMensagem.Exibir(a.i.꺺꼁(), a.i.껙껪(), a.i.꺺꼀(), IconsMessage.Question, a.i.껙껿(), a.i.껙껚()) == DialogResult.No)
                    {
                        resultado.꺢(false);
                        resultado.껙(true);
                    }
                }
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺꼎());
            }
            return resultado;
        }

        /// <summary>
        /// Stores the schedule, settings, notifications and internet settings, then creates or
        /// updates the station record. From then on this machine name is what
        /// VerificarEstacaoVinculada compares against.
        /// </summary>
        private 꺙 GravarDados()
        {
            꺙 resultado = new 꺙();
            resultado = this.GravarAgenda();
            if (resultado.꺢())
            {
                resultado = GravarConfiguracoes();
            }
            if (resultado.꺢())
            {
                resultado = this.GravarNotificacoes();
            }
            if (resultado.꺢())
            {
                resultado = this.GravarInternet();
            }

            if (resultado.꺢())
            {
                try
                {
                    if (EstacaoVinculada == null)
                    {
                        this.EstacaoVinculada = new DadosEstacaoVinculada();
                    }

                    EstacaoVinculada.nomeEstacao = System.Environment.MachineName;

                    // The start mode stored is 1 when 껠꺞 is checked and 0 otherwise, the same
                    // mapping CarregarDados reads back into the two radio controls.
                    if (this.Formulario.껠꺞.Checked)
                    {
                        EstacaoVinculada.modoInicializacao = 1;
                    }
                    else
                    {
                        EstacaoVinculada.modoInicializacao = 0;
                    }

                    contexto.껙().꺢(EstacaoVinculada);
                    resultado.꺢(true);
                }
                catch
                {
                    resultado = 껫.껙(contexto.꺢(), a.i.꺺꺚());
                }
            }

            return resultado;
        }

        /// <summary>
        /// Builds a 꺦 from 꺻 sections of key and value pairs, hands it 껬.꺢(), and maps the integer
        /// returned by configuracao.꺼() to a message. Only code 0 counts as success.
        /// </summary>
        private 꺙 ConfigurarServico()
        {
            꺙 resultado = new 꺙();

            int codigo = 0;
            꺦 configuracao = new 꺦();
            꺻 secao;
            string modo;

            // 껠꺞 selects a.i.껓껪() and anything else selects a.i.껙꺞(). The same mode string is
            // written into two of the sections below.
            if (this.Formulario.껠꺞.Checked)
            {
                modo = a.i.껓껪();
            }
            else
            {
                modo = a.i.껙꺞();
            }

            try
            {
                // An extra leading section is added only when 껫.껙껭 is true.
                if (껫.껙껭)
                {
                    configuracao.꺢(new 꺻(a.i.껓꼍()));
                }

                secao = new 꺻(a.i.꺺껽());
                secao.꺢(a.i.꺺꼓(), a.i.껓꺷());
                secao.꺢(a.i.꺺꺗(), 껩.꺢());
                configuracao.꺢(secao);

                secao = new 꺻(a.i.꺺껫());
                secao.꺢(a.i.꺺껬(), a.i.껙껰());
                secao.꺢(a.i.꺺껃(), a.i.껻());
                secao.꺢(a.i.꺺꺫(), 껬.껙());
                secao.꺢(a.i.꺺껃(), a.i.꺺꼉());
                secao.꺢(a.i.꺺꺫(), 껬.꺢());
                configuracao.꺢(secao);

                secao = new 꺻(a.i.꺺꼈());
                secao.꺢(a.i.꺺꼓(), a.i.껓꺷());
                secao.꺢(a.i.꺺껆(), modo);
                configuracao.꺢(secao);

                secao = new 꺻(a.i.꺺꺸());
                secao.꺢(a.i.꺺껹(), a.i.껓꼒() + 껬.꺢() + a.i.껀() + AppDomain.CurrentDomain.FriendlyName + a.i.꺺꺾());
                secao.꺢(a.i.꺺꺿(), a.i.껓꺶());
                secao.꺢(a.i.꺺껆(), modo);
                configuracao.꺢(secao);


                // The credential section carries the user name and the password only for a local
                // copy on a network path (tipoCaminhoCopiaLocal 1). Otherwise the section is
                // filled with a.i.꺺께() and a.i.껮().
                if (Configuracoes.salvarCopiaLocal == 1 && Configuracoes.tipoCaminhoCopiaLocal == 1)
                {
                    String senha;
                    if(String.IsNullOrEmpty(Configuracoes.senhaUsuarioCaminhoRede))
                    {
                        senha = a.i.껮();
                    }
                    else
                    {
                        // Configuracoes holds the password in the form produced by 꺢.껙 in
                        // CarregarConfiguracoes. Passing it through 꺢.꺢 gives the form that
                        // GravarConfiguracoes stores.
                        senha = new 꺢().꺢(Configuracoes.senhaUsuarioCaminhoRede);
                    }
                    secao = new 꺻(a.i.꺺껷());
                    secao.꺢(a.i.꺺꺕(), Configuracoes.nomeUsuarioCaminhoRede);
                    secao.꺢(a.i.꺺껱(), senha);
                    secao.꺢(a.i.꺺꼓(), a.i.껓꺷());
                    configuracao.꺢(secao);
                }
                else
                {
                    secao = new 꺻(a.i.꺺껷());
                    secao.꺢(a.i.꺺꼓(), a.i.껓꺷());
                    secao.꺢(a.i.꺺꺕(), a.i.꺺께());
                    secao.꺢(a.i.꺺껱(), a.i.껮());
                    configuracao.꺢(secao);
                }

                configuracao.꺢(껬.꺢());
                codigo = configuracao.꺼();
                resultado.꺢(codigo == 0);
                // Codes -2 and 1057 share one message. Unlisted codes get a.i.꺺꺣() followed by the
                // number, so code 42 becomes that text followed by "42". An exception falls into
                // the catch, which reuses the message of code -1.
                switch (codigo)
                {
                    case 0:
                        resultado.꺢(true);
                        break;
                    case -2:
                    case 1057:
                        resultado.꺢(a.i.꺺꺴());
                        break;
                    case -6:
                        resultado.꺢(a.i.꺺껩());
                        break;
                    case -5:
                        resultado.꺢(a.i.꺺껀());
                        break;
                    case -3:
                        resultado.꺢(a.i.꺺껢());
                        break;
                    case -4:
                        resultado.꺢(a.i.꺺꺙());
                        break;
                    case -1:
                        resultado.꺢(a.i.꺺껍());
                        break;
                    case 13:
                        resultado.꺢(a.i.꺺꺤());
                        break;
                    default:
                        resultado.꺢(a.i.꺺꺣() + codigo.ToString());
                        break;
                }
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺껍());
            }

            return resultado;
        }

        /// <summary>
        /// When a client record is stored, reloads the linked station and fails if its name differs
        /// from Environment.MachineName; the message names the other station. Without a stored
        /// client it calls contexto.껙().꼔() and still succeeds.
        /// </summary>
        private 꺙 VerificarEstacaoVinculada()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                if (contexto.껙().껠() != null)
                {
                    this.EstacaoVinculada = contexto.껙().껓();
                    if (EstacaoVinculada != null && 꺤.꺢(Environment.MachineName, EstacaoVinculada.nomeEstacao) != 0)
                    {
                        resultado.꺢(false);
                        resultado.꺢(a.i.꺺껸() + EstacaoVinculada.nomeEstacao + a.i.꺺꺲());
                        resultado.껙(a.i.꺺꺧());
                    }
                }
                else
                {
                    contexto.껙().꼔();
                }
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺껯());
            }
            return resultado;
        }

        /// <summary>
        /// Passes the current client code to 껬.꺢, or -1 without a client, and remembers the
        /// previous contract state, 0 when there is none. The query runs only after 껽.꼔() succeeds.
        /// Its JSON reply replaces and stores Cliente, and the result succeeds only when
        /// situacaoContrato is 1.
        /// </summary>
        private 꺙 ValidarCliente()
        {
            int situacaoAnterior;
            꼇 consulta = new 꼇(contexto.꺢());

            if (Cliente != null)
            {
                껬.꺢(Cliente.codigoCliente);
                situacaoAnterior = Cliente.situacaoContrato;
            }
            else
            {
                껬.꺢(-1);
                situacaoAnterior = 0;
            }

            꺙 resultado;
            try
            {
                resultado = 껽.꼔();
                if (resultado.꺢())
                {
                    resultado = consulta.껙();
                    if (resultado.꺢())
                    {
                        this.Cliente = JsonConvert.DeserializeObject<DadosCliente>(resultado.껙());
                        contexto.껙().꺢(Cliente);
                        // A code still at -1 means no client was known before this query, so the
                        // code from the reply is passed to 껬.꺢.
                        if (껬.껓() == -1)
                        {
                            껬.꺢(Cliente.codigoCliente);
                        }

                        resultado.꺢(Cliente.situacaoContrato == 1);
                        if (resultado.꺢())
                        {
                            // contexto.껟() runs only when the contract changes to state 1 from any
                            // other state, including the 0 used when no client existed. It is
                            // skipped when the state was 1 already.
                            if (situacaoAnterior != 1)
                            {
                                resultado = contexto.껟();
                            }
                        }
                        else
                        {
                            // For a contract state other than 1, the user may open the address
                            // returned by 껽.꺺() with Process.Start. Either way the result is
                            // failed and 껙(true) is set.
                            if (CaixaMensagem.Exibir(a.i.꺺껞(), a.i.꺺꺹(), a.i.꺺껣(), IconsMessage.Exclamation, a.i.꺺꺠(), a.i.껓꺨()) == DialogResult.Yes)
                            {
                                Process.Start(껽.꺺());
                            }
                            resultado.껙(true);
                        }
                    }
                }
                else
                {
                    껫.꺢(contexto.꺢(), a.i.꺺껇() + resultado.껙());

                    // After the 껽.꼔() failure has been logged, the detail text is appended to the
                    // message only when 껬.꼊() or 껬.꼔() is true.
                    if (껬.꼊() || 껬.꼔())
                    {
                        resultado.꺢(a.i.꺺껅() + resultado.껙());
                    }
                    else
                    {
                        resultado.꺢(a.i.꺺껁());
                    }
                }
            }
            catch (WebException)
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺꺩());
                // Code -2 marks a network failure. Inicializar treats it as a non-fatal start, and
                // TestarConexao responds to it with contexto.꺺(false).
                resultado.꺢(-2);
            }
            catch (Exception)
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺꼏());
            }
            return resultado;
        }

        /// <summary>
        /// Reads every backup row, sorts it into three new lists and passes them as user state to
        /// ReportProgress on 껨껂, so AtualizarGrades receives them. It builds a local ListasBackup;
        /// the field is only replaced in AtualizarGrades. Failures, including ReportProgress
        /// throwing, are only logged.
        /// </summary>
        public void CarregarBackups()
        {
            try
            {
                ListasBackup listas = new ListasBackup();

                ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
                comando.CommandModel = BackupNuvem.Banco.DadosBackup.isSQL + a.i.꺺껎();

                using (DataTable tabela = ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)contexto.꺢()).GetDataTable(comando, a.i.꺪(), false))
                {
                    DadosBackup backup;

                    foreach (DataRow linha in tabela.Rows)
                    {
                        backup = new DadosBackup(linha);
                        // State 0 goes to Agendados, 1 to 7 to EmAndamento, and -5, -8, -9 and 8
                        // to Historico. States -1 to -4, -6 and -7 go to Historico when tipo is 1
                        // and to EmAndamento otherwise; state -3 with tipo 2, for example, stays
                        // in progress. Any other state is listed nowhere.
                        switch (backup.situacao)
                        {
                            case 0:
                                listas.Agendados.Add(backup);
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                listas.EmAndamento.Add(backup);
                                break;
                            case -5:
                            case -8:
                            case -9:
                            case 8:
                                listas.Historico.Add(backup);
                                break;
                            case -1:
                            case -2:
                            case -3:
                            case -4:
                            case -6:
                            case -7:
                                if (backup.tipo == 1)
                                {
                                    listas.Historico.Add(backup);
                                }
                                else
                                {
                                    listas.EmAndamento.Add(backup);
                                }
                                break;
                        }
                    }
                    // The comparison is p against o, so history runs newest first: a backup
                    // scheduled at 12:00 appears above one scheduled at 10:00.
                    listas.Historico.Sort((o, p) => p.dataHoraAgendada.CompareTo(o.dataHoraAgendada));

                    this.Formulario.껨껂.ReportProgress(1, listas);
                }
            }
            catch
            {
                 껫.꺢(contexto.꺢(), a.i.꺺껮());
            }
        }

        /// <summary>
        /// Keeps the received lists as the current listas. When 껠껋 is disabled, the in-progress and
        /// scheduled grids are bound to empty lists while history is always shown.
        /// </summary>
        public void AtualizarGrades(ProgressChangedEventArgs e)
        {
            ListasBackup dados = (ListasBackup)e.UserState;
            this.listas = dados;

            if (this.Formulario.껠껋.Enabled)
            {
                this.AtualizarGrade(this.Formulario.껨껟, this.Formulario.껨꺚, dados.EmAndamento);
                this.AtualizarGrade(this.Formulario.껠꺮, this.Formulario.껨꼔, dados.Agendados);
            }
            else
            {
                this.AtualizarGrade(this.Formulario.껨껟, this.Formulario.껨꺚, new List<DadosBackup>());
                this.AtualizarGrade(this.Formulario.껠꺮, this.Formulario.껨꼔, new List<DadosBackup>());
            }
            this.AtualizarGrade(this.Formulario.껨껙, this.Formulario.껨꼑, dados.Historico);
        }

        /// <summary>
        /// Rebinding resets the grid's scroll position, so the first visible row is captured first
        /// and restored when it still exists. For example, row 15 is restored when at least 16 rows
        /// remain and dropped when only 10 remain. A failed restore is logged with the grid name.
        /// </summary>
        private void AtualizarGrade(DataGridView grade, BindingSource fonte, List<DadosBackup> backups)
        {
            int primeiraLinha = grade.FirstDisplayedScrollingRowIndex;
            fonte.DataSource = new BindingList<DadosBackup>(backups);
            int linhas = grade.RowCount;
            try
            {
                if (primeiraLinha > -1 && linhas > 0 && primeiraLinha <= linhas - 1)
                {
                    grade.FirstDisplayedScrollingRowIndex = primeiraLinha;
                }
            }
            catch
            {
                 껫.꺢(contexto.꺢(), a.i.꺺껏() + grade.Name);
            }
        }

        /// <summary>
        /// Each worker starts only when it is idle, because RunWorkerAsync throws
        /// InvalidOperationException on a busy BackgroundWorker.
        /// </summary>
        private void IniciarTarefas()
        {
            if (!this.Formulario.껨껝.IsBusy)
            {
                this.Formulario.껨껝.RunWorkerAsync();
            }
            if (!this.Formulario.껨껂.IsBusy)
            {
                this.Formulario.껨껂.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Requests cancellation of each worker and waits until IsBusy turns false.
        /// Application.DoEvents keeps the UI message loop running, because the worker's completion
        /// is delivered on this thread and IsBusy would otherwise never clear. The wait ends only
        /// if the worker code honours CancellationPending.
        /// </summary>
        private void PararTarefas()
        {
            this.Formulario.껨껝.CancelAsync();
            while (this.Formulario.껨껝.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            this.Formulario.껨껂.CancelAsync();
            while (this.Formulario.껨껂.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The control changes only when it is currently disabled and no loading is in progress, so
        /// edits made while the form is being filled do not enable saving.
        /// </summary>
        public void HabilitarSalvar()
        {
            if (!this.Formulario.껠꼐.Enabled)
            {
                if (!this.Carregando)
                {
                    this.Formulario.껠꼐.Enabled = true;
                }
            }
        }

        public void DesabilitarSalvar()
        {
            if (this.Formulario.껠꼐.Enabled)
            {
                this.Formulario.껠꼐.Enabled = false;
            }
        }

        /// <summary>
        /// Enabling is always applied. Disabling is applied only when EstacaoAtiva() is false, so
        /// tabs stay usable for an active station. Page 껠꼍 is never changed, so it stays reachable
        /// either way.
        /// </summary>
        public void HabilitarAbas(bool habilitar)
        {
            bool alterar = false;
            if (habilitar || (!habilitar && !this.EstacaoAtiva()))
            {
                alterar = true;
            }
            if (alterar)
            {
                foreach (TabPage aba in this.Formulario.껨꼓.TabPages)
                {
                    if (aba != this.Formulario.껠꼍)
                    {
                        aba.Enabled = habilitar;
                    }
                }
            }
        }

        /// <summary>
        /// A missing stored schedule is replaced by a new DadosAgenda, and the day box text is set
        /// to a.i.껮(), the same text ValidarAgenda rejects. Otherwise the box index comes from
        /// diaCompleto.
        /// </summary>
        private 꺙 CarregarAgenda()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                this.Agenda = contexto.껙().꺢();

                if (Agenda == null)
                {
                    this.Agenda = new DadosAgenda();
                    this.Formulario.껠꺧.Text = a.i.껮();
                }
                else
                {
                    this.Formulario.껠꺧.SelectedIndex = Agenda.diaCompleto;
                }
                // The time controls need a full DateTime, so each stored TimeSpan is added to
                // today's date; 02:30 becomes today at 02:30. GravarAgenda keeps only TimeOfDay
                // when saving.
                this.Formulario.껨꺼.Value = DateTime.Now.Date + Agenda.horaCompleto;
                this.Formulario.껨꺺.Value = DateTime.Now.Date + Agenda.horaInicioModificacoes;
                this.Formulario.껨껓.Value = DateTime.Now.Date + Agenda.horaFimModificacoes;

                this.Formulario.껨껠.Clear();
                this.Formulario.껨껠.Add(Agenda);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺꺡());
            }
            return resultado;
        }

        /// <summary>
        /// Fails with focus on 껠꺧 while the day box still shows a.i.껮(). EndEdit then commits the
        /// form edits into Agenda before the day and hour checks. The backup-count limit is skipped
        /// for the client accepted by ClienteSemLimite.
        /// </summary>
        private 꺙 ValidarAgenda()
        {
            꺙 resultado = new 꺙(true);

            if (this.Formulario.껠꺧.Text.Equals(a.i.껮()))
            {
                resultado.꺢(false);
                resultado.꺢(a.i.꺺꼆());
                resultado.꺢(new 껱(this.Formulario.껨꼓, Formulario.껠께, Formulario.껠꺧));
                resultado.껙(a.i.꺺꼐());
            }

            if (resultado.꺢())
            {
                this.Formulario.껨껠.EndEdit();
                resultado = ValidarDiasAgenda();
            }
            if (resultado.꺢() && !this.ClienteSemLimite())
            {
                resultado = ValidarQuantidadeBackups();
            }

            return resultado;
        }

        /// <summary>
        /// Copies the time of day from the three time controls into Agenda before storing it,
        /// dropping the date part that CarregarAgenda added.
        /// </summary>
        private 꺙 GravarAgenda()
        {
            꺙 resultado = new 꺙();
            try
            {
                Agenda.horaCompleto = this.Formulario.껨꺼.Value.TimeOfDay;
                Agenda.horaInicioModificacoes = this.Formulario.껨꺺.Value.TimeOfDay;
                Agenda.horaFimModificacoes = this.Formulario.껨껓.Value.TimeOfDay;
                contexto.껙().꺢(Agenda);
                resultado.꺢(true);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺껻());
            }
            return resultado;
        }

        /// <summary>
        /// Asks for confirmation when diaCompleto is neither 0 nor 6 and horaCompleto lies between
        /// 08:00 and 18:00 inclusive. Day 3 at 18:00 asks; day 3 at 18:01 does not. Answering No
        /// fails with 껙(true) and focus on the day box.
        /// </summary>
        private 꺙 ValidarHorarioAgenda()
        {
            DateTime agora;
            DateTime fimSemana;
            DateTime proximoCompleto;
            꺙 resultado = new 꺙(true);


            if (Agenda.diaCompleto != 0 && Agenda.diaCompleto != 6 && Agenda.horaCompleto >= new TimeSpan(8, 0, 0) && Agenda.horaCompleto <= new TimeSpan(18, 0, 0))
            {
                if (CaixaMensagem.Exibir(a.i.꺺꺬(), a.i.껙껪(), a.i.꺺꼂(), IconsMessage.Question, a.i.껙껿(), a.i.껙껚()) == DialogResult.No)
                {
                    resultado.꺢(false);
                    resultado.껙(true);
                    resultado.꺢(new 껱(this.Formulario.껨꼓, Formulario.껠께, Formulario.껠꺧));
                }
            }

            if (resultado.꺢())
            {
                try
                {
                    // Runs only when contexto.껙().꺢(DateTime.Today) returns a record. It walks the
                    // days from 꺤.껙(today) to 꺤.꺼(today), takes the first day where Agenda.꺢(day,
                    // 2) holds plus horaCompleto, and defaults to the last day. When that moment
                    // is later than 꺤.껠(now), a warning is shown but the result stays successful.
                    if (contexto.껙().꺢(DateTime.Today) != null)
                    {
                        DateTime inicioSemana = 꺤.껙(DateTime.Today);
                        fimSemana = 꺤.꺼(DateTime.Today);
                        proximoCompleto = fimSemana;
                        foreach (DateTime dia in 꺤.꺢(inicioSemana, fimSemana))
                        {
                            if (Agenda.꺢(dia.DayOfWeek, 2))
                            {
                                proximoCompleto = dia + Agenda.horaCompleto;
                                break;
                            }
                        }
                        agora = 꺤.껠(DateTime.Now);
                        if (proximoCompleto > agora)
                        {
                            CaixaMensagem.Exibir(a.i.꺺껐(), a.i.껙껪(), a.i.꺺꺽(), IconsMessage.Exclamation);
                        }
                    }
                }
                catch
                {
                    resultado = 껫.껙(contexto.꺢(), a.i.꺺꺨());
                }
            }
            return resultado;
        }

        /// <summary>
        /// Fails when Agenda.꺢() counts no selected day. Otherwise the start of the modification
        /// window must be strictly before its end, so 08:00 to 08:00 fails.
        /// </summary>
        private 꺙 ValidarDiasAgenda()
        {
            꺙 resultado = new 꺙();
            int dias = Agenda.꺢();
            resultado.꺢(dias > 0);
            if (!resultado.꺢())
            {
                resultado.꺢(a.i.꺺껾());
                resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠께, this.Formulario.껠껮));
                resultado.껙(a.i.꺺껡());
            }
            else
            {
                resultado.꺢(Agenda.horaInicioModificacoes < Agenda.horaFimModificacoes);
                if (!resultado.꺢())
                {
                    resultado.꺢(a.i.꺺꺶());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠께, this.Formulario.껨꺺));
                    resultado.껙(a.i.꺺꼄());
                }
            }

            return resultado;
        }

        /// <summary>
        /// The first limit counts one run plus one per selected day and time slot, where slots are
        /// the TimeSpans 꺤.꺢 produces between the window start and end at intervaloModificacoes.
        /// The second limit adds the stored runs from 꺤.껙(now) until now to the planned runs until
        /// 꺤.꺼(now). Both totals may not exceed 28.
        /// </summary>
        private 꺙 ValidarQuantidadeBackups()
        {
            bool possuiCompleto;
            DateTime agora;
            꺙 resultado = new 꺙(true);
            int horarios = 0;
            int dias = 0;
            int total = 1;
            int realizados = 0;
            int previstos = 0;

            agora = 꺤.껠(DateTime.Now);
            dias = Agenda.꺢();

            foreach (TimeSpan horario in 꺤.꺢(Agenda.horaInicioModificacoes, Agenda.horaFimModificacoes, Agenda.intervaloModificacoes))
            {
                horarios++;
            }
            // With 3 days of 9 slots the total is 1 + 27 = 28, which passes. With 5 days of 6
            // slots it is 31, which fails.
            total += dias * horarios;

            if (total > 28)
            {
                resultado.꺢(false);
                resultado.꺢(a.i.꺺껈() + 28.ToString() + a.i.꺺꺖() + total.ToString() + a.i.꺺껗());
                resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠께));
                resultado.껙(a.i.꺺껥());
            }

            if (resultado.꺢())
            {
                try
                {
                    List<DadosBackup> backups = contexto.껙().꺢(꺤.껙(agora), agora, 0);
                    possuiCompleto = false;
                    realizados = backups.Count;
                    foreach (DadosBackup backup in backups)
                    {
                        if (backup.tipo == 2)
                        {
                            possuiCompleto = true;
                            break;
                        }
                    }

                    // Runs planned with argument 2 are added only when none of the stored runs has
                    // tipo 2. For example, 20 stored runs without tipo 2 plus 7 planned with 1 and
                    // 2 planned with 2 give 29 and fail.
                    previstos = Agenda.꺢(agora, 꺤.꺼(agora), 1);
                    if (!possuiCompleto)
                    {
                        previstos += Agenda.꺢(agora, 꺤.꺼(agora), 2);
                    }

                    total = realizados + previstos;
                    if (total > 28)
                    {
                        resultado.꺢(false);
                        resultado.꺢(a.i.꺺껴() + 28.ToString() + a.i.꺺꺖() + total.ToString() + a.i.꺺껗());
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠께));
                    }
                }
                catch
                {
                    resultado = 껫.껙(contexto.꺢(), a.i.꺺껿());
                }
            }

            return resultado;
        }

        /// <summary>
        /// True only for client code 2998 when 껬.꼑() also holds. A null from contexto.껙().껠()
        /// throws here, is logged, and counts as false.
        /// </summary>
        private bool ClienteSemLimite()
        {
            bool semLimite = false;
            try
            {
                semLimite = contexto.껙().껠().codigoCliente == 2998 && 껬.꼑();
            }
            catch
            {
                semLimite = false;
                껫.꺢(contexto.꺢(), a.i.꺺껚());
            }
            return semLimite;
        }

        /// <summary>
        /// Missing settings become a new DadosConfiguracoes. The local-copy type selects the index
        /// of 껠껿, and a stored password is passed through 꺢.껙, so the bound object holds that form
        /// while the form is open.
        /// </summary>
        private 꺙 CarregarConfiguracoes()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                this.Configuracoes = contexto.껙().꺼();
                if (Configuracoes == null)
                {
                    this.Configuracoes = new DadosConfiguracoes();
                }

                this.Formulario.껠껿.SelectedIndex = Configuracoes.tipoCaminhoCopiaLocal;
                if (!String.IsNullOrEmpty(Configuracoes.senhaUsuarioCaminhoRede))
                {
                    꺢 criptografia = new 꺢();
                    Configuracoes.senhaUsuarioCaminhoRede = criptografia.껙(Configuracoes.senhaUsuarioCaminhoRede);
                }
                this.Formulario.껨껨.Clear();
                this.Formulario.껨껨.Add(Configuracoes);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺껧());
            }

            return resultado;
        }

        /// <summary>
        /// EndEdit first commits pending form edits into Configuracoes. Then limits, paths, network
        /// user and disk space are checked in turn.
        /// </summary>
        private 꺙 ValidarConfiguracoes()
        {
            this.Formulario.껨껨.EndEdit();
            꺙 resultado = ValidarLimites();
            if (resultado.꺢())
            {
                resultado = ValidarCaminhos();
            }
            if (resultado.꺢())
            {
                resultado = this.ValidarUsuarioRede();
            }
            if (resultado.꺢())
            {
                resultado = this.ValidarEspacoDisco();
            }
            return resultado;
        }

        /// <summary>
        /// The password goes through 꺢.꺢 only for storage and through 꺢.껙 again right after, so the
        /// bound object keeps the form CarregarConfiguracoes produced. If the store throws between
        /// the two calls, the field is left in the stored form.
        /// </summary>
        private 꺙 GravarConfiguracoes()
        {
            꺙 resultado = new 꺙();
            꺢 criptografia = new 꺢();
            try
            {
                if (!String.IsNullOrEmpty(Configuracoes.senhaUsuarioCaminhoRede))
                {
                    Configuracoes.senhaUsuarioCaminhoRede = criptografia.꺢(Configuracoes.senhaUsuarioCaminhoRede);
                }
                contexto.껙().꺢(Configuracoes);
                if (!String.IsNullOrEmpty(Configuracoes.senhaUsuarioCaminhoRede))
                {
                    Configuracoes.senhaUsuarioCaminhoRede = criptografia.껙(Configuracoes.senhaUsuarioCaminhoRede);
                }
                resultado.꺢(true);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.꺺껪());
            }

            return resultado;
        }

        private 꺙 ValidarLimites()
        {
            꺙 resultado = new 꺙(true);
            string velocidade = Configuracoes.velocidadeMaximaEnvio.ToString();
            string memoria = Configuracoes.memoriaMaximaValidacao.ToString();

            if (velocidade == null)
            {
                velocidade = a.i.껮();
            }
            if (memoria == null)
            {
                memoria = a.i.껮();
            }

            // With the memory limit enabled, the value must parse as UInt32 and be at least
            // DadosConfiguracoes.꺺꼓. Text that does not parse, such as a negative number, gets
            // message a.i.꺺껤().
            if (Configuracoes.limitarMemoriaValidacao == 1)
            {
                if (!String.IsNullOrEmpty(memoria))
                {
                    UInt32 memoriaInformada;
                    if (UInt32.TryParse(memoria, out memoriaInformada))
                    {
                        if (memoriaInformada < DadosConfiguracoes.꺺꼓)
                        {
                            resultado = new 꺙(false, a.i.꺺껑() + DadosConfiguracoes.꺺꼓.ToString() + a.i.꺺꺰());
                            resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠꼄));
                            resultado.껙(a.i.꺺꺱());
                        }
                    }
                    else
                    {
                        resultado = new 꺙(false, a.i.꺺껤());
                    }
                }
                else
                {
                    resultado = new 꺙(false, a.i.꺺껤());
                }
            }

            // The speed limit is checked only when 껬.껨() is false and the limit is enabled. The
            // value fails when its text equals a.i.껮() or a.i.껙꺞().
            if (resultado.꺢() && !껬.껨() && Configuracoes.limitarVelocidadeEnvio == 1)
            {
                if ((velocidade.Equals(a.i.껮())) || (velocidade == a.i.껙꺞()))
                {
                    resultado = new 꺙(false, a.i.꺺껄());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠꺶));
                }
            }
            return resultado;
        }

        /// <summary>
        /// For an enabled temporary folder, the checks run in order: not empty, existing,
        /// drive-letter prefix, not a network path, not a virtual drive, none of three forbidden
        /// substrings, writable. For an enabled local copy, the checks are not empty, existing, a
        /// prefix matching its type, writable, and unchanged credentials while the service runs.
        /// Finally the two paths may not be equal.
        /// </summary>
        private 꺙 ValidarCaminhos()
        {
            String prefixo;
            DadosConfiguracoes gravadas;
            꺙 resultado = new 꺙(true);

            if (Configuracoes.definirCaminhoTemporario == 1)
            {
                if (String.IsNullOrEmpty(Configuracoes.caminhoTemporario))
                {
                    resultado = new 꺙(false, a.i.꺺껼());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺦));
                    resultado.껙(a.i.꺺껶());
                }

                if (resultado.꺢() && !Directory.Exists(Configuracoes.caminhoTemporario))
                {
                    resultado = new 꺙(false, a.i.꺺껵());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                    resultado.껙(a.i.꺺껒());
                }

                if (resultado.꺢())
                {
                    // The first two characters must be a letter and a colon, as in "D:", which
                    // limits the temporary folder to a drive-letter path.
                    prefixo = Configuracoes.caminhoTemporario.Substring(0, 2);
                    if (!Char.IsLetter(prefixo[0]) || !prefixo[1].Equals(':'))
                    {
                        resultado = new 꺙(false, a.i.꺺껉());
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                    }
                }

                if (resultado.꺢() && PathIsNetworkPath(Configuracoes.caminhoTemporario))
                {
                    resultado = new 꺙(false, a.i.꺺꼍());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                }

                if (resultado.꺢() && EhUnidadeVirtual(Configuracoes.caminhoTemporario))
                {
                    resultado = new 꺙(false, a.i.꺺껳());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                }

                if (resultado.꺢())
                {
                    if (Configuracoes.caminhoTemporario.Contains(a.i.꺺꺟()) ||
                        Configuracoes.caminhoTemporario.Contains(a.i.꺺꼅()) ||
                        Configuracoes.caminhoTemporario.Contains(a.i.꺺꺪()))
                    {
                        resultado = new 꺙(false, a.i.꺺껔());
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                    }
                }

                if (resultado.꺢())
                {
                    resultado = ValidarPermissaoEscrita(Configuracoes.caminhoTemporario);
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
                }

                if (resultado.꺢())
                {
                    // Each accepted path is normalized with 꺤.꺢 and written back to its text box,
                    // so storage and the equality check at the end use the normalized text.
                    Configuracoes.caminhoTemporario = 꺤.꺢(Configuracoes.caminhoTemporario);
                    this.Formulario.껨꺥.Text = Configuracoes.caminhoTemporario;
                }
            }

            if (resultado.꺢() && Configuracoes.salvarCopiaLocal == 1)
            {
                if (String.IsNullOrEmpty(Configuracoes.caminhoCopiaLocal))
                {
                    resultado = new 꺙(false, a.i.꺺꺛());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껥));
                    resultado.껙(a.i.꺺꺳());
                }

                if (resultado.꺢() && !Directory.Exists(Configuracoes.caminhoCopiaLocal))
                {
                    resultado = new 꺙(false, a.i.꺺꺷());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껴));
                    resultado.껙(a.i.꺺꼒());
                }

                if (resultado.꺢())
                {
                    // Type 0 requires a drive-letter prefix. Any other type requires the first two
                    // characters to equal a.i.꺺꼌().
                    prefixo = Configuracoes.caminhoCopiaLocal.Substring(0, 2);
                    if (Configuracoes.tipoCaminhoCopiaLocal == 0)
                    {
                        if (!Char.IsLetter(prefixo[0]) || !prefixo[1].Equals(':'))
                        {
                            resultado = new 꺙(false, a.i.꺺껲());
                            resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껴));
                        }
                    }
                    else if (!prefixo.Equals(a.i.꺺꼌()))
                    {
                        resultado = new 꺙(false, a.i.꺺꼃());
                        resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껴));
                    }
                }

                if (resultado.꺢())
                {
                    resultado = ValidarPermissaoEscrita(Configuracoes.caminhoCopiaLocal);
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껠껴));
                }

                if (resultado.꺢())
                {
                    try
                    {
                        gravadas = contexto.껙().꺼();
                        // While Servico.꺼() is true, the path type, the user name and the password
                        // may not differ from the stored settings. The password is passed through
                        // 꺢.꺢 to compare it with the stored form. Any difference points focus at
                        // 껠껜 on page 껠꼃, and a failed read is only logged.
                        if (Servico.꺼())
                        {
                            if (Configuracoes.tipoCaminhoCopiaLocal != gravadas.tipoCaminhoCopiaLocal)
                            {
                                resultado = new 꺙(false, a.i.꺺껌());
                            }
                            if (resultado.꺢())
                            {
                                if (꺤.꺢(Configuracoes.nomeUsuarioCaminhoRede, gravadas.nomeUsuarioCaminhoRede) != 0)
                                {
                                    resultado = new 꺙(false, a.i.꺺껜());
                                }
                            }
                            if (resultado.꺢())
                            {
                                꺢 criptografia = new 꺢();
                                if (꺤.꺢(criptografia.꺢(Configuracoes.senhaUsuarioCaminhoRede), gravadas.senhaUsuarioCaminhoRede) != 0)
                                {
                                    resultado = new 꺙(false, a.i.꺺꺯());
                                }
                            }
                            if (!resultado.꺢())
                            {
                                resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꼃, this.Formulario.껠껜));
                            }
                        }
                    }
                    catch
                    {
                        껫.꺢(contexto.꺢(), a.i.꺺꺭());
                    }
                }

                if (resultado.꺢())
                {
                    Configuracoes.caminhoCopiaLocal = 꺤.꺢(Configuracoes.caminhoCopiaLocal);
                    this.Formulario.껠껴.Text = Configuracoes.caminhoCopiaLocal;
                }
            }

            if (resultado.꺢() && Configuracoes.definirCaminhoTemporario == 1 && Configuracoes.salvarCopiaLocal == 1 && 꺤.꺢(Configuracoes.caminhoTemporario, Configuracoes.caminhoCopiaLocal) == 0)
            {
                resultado = new 꺙(false, a.i.꺺꺵());
                resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺦));
            }
            return resultado;
        }

        /// <summary>
        /// Applies only to a local copy of type 1. User and password are required, and the user
        /// name may contain a.i.껀() at most once, not as its first or last character, and may not
        /// contain a.i.꺺껦(). Taking x for that separator, "axb" and "ab" pass, while "xab" and
        /// "axbxc" fail.
        /// </summary>
        private 꺙 ValidarUsuarioRede()
        {
            int posicao;
            꺙 resultado = new 꺙(true);
            if (Configuracoes.salvarCopiaLocal == 1 && Configuracoes.tipoCaminhoCopiaLocal == 1)
            {
                if (String.IsNullOrEmpty(Configuracoes.nomeUsuarioCaminhoRede))
                {
                    resultado = new 꺙(false, a.i.꺺꺞());
                }

                if (resultado.꺢() && String.IsNullOrEmpty(Configuracoes.senhaUsuarioCaminhoRede))
                {
                    resultado = new 꺙(false, a.i.꺺껋());
                }

                if (resultado.꺢())
                {
                    posicao = Configuracoes.nomeUsuarioCaminhoRede.IndexOf(a.i.껀());
                    if (Configuracoes.nomeUsuarioCaminhoRede.LastIndexOf(a.i.껀()) != posicao
                        || posicao == 0 || posicao == Configuracoes.nomeUsuarioCaminhoRede.Length - 1
                        || Configuracoes.nomeUsuarioCaminhoRede.Contains(a.i.꺺껦()))
                    {
                        resultado = new 꺙(false, a.i.꺺꺜());
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Requires more free space on the temporary folder's drive than 1.3 times
        /// contexto.꺢().GetTamanhoTotal(), scaled by 2^30 and rounded to two decimals. For example,
        /// 10737418240 gives 13 against a free figure that must be above 13. The drive is the
        /// configured folder's drive when that option is on, otherwise the drive of
        /// Path.GetTempPath().
        /// </summary>
        private 꺙 ValidarEspacoDisco()
        {
            double necessario;
            double disponivel;
            꺙 resultado = new 꺙();
            necessario = Math.Round(((long)(contexto.꺢().GetTamanhoTotal() * 1.3)) / 1073741824.0, 2);
            if (Configuracoes.definirCaminhoTemporario == 1)
            {
                disponivel = ObterEspacoLivre(Configuracoes.caminhoTemporario);
            }
            else
            {
                disponivel = ObterEspacoLivre(Path.GetTempPath());
            }

            if (necessario < disponivel)
            {
                resultado.꺢(true);
            }
            else
            {
                if (Configuracoes.definirCaminhoTemporario == 1)
                {
                    resultado.꺢(a.i.꺺꺝() + necessario.ToString() + a.i.꺺꺮() + disponivel.ToString() + a.i.껠꺢());
                }
                else
                {
                    resultado.꺢(a.i.껠껙() + necessario.ToString() + a.i.꺺꺮() + disponivel.ToString() + a.i.껠꺢());
                }
                resultado.껙(a.i.껠꺼());
                resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠꺴, this.Formulario.껨꺥));
            }
            return resultado;
        }

        /// <summary>
        /// The network user and password fields are usable only when 껠껿 is enabled and index 1 is
        /// selected, the index CarregarConfiguracoes sets for local-copy type 1.
        /// </summary>
        public void AtualizarCamposRede()
        {
            bool habilitar = Formulario.껠껿.Enabled && Formulario.껠껿.SelectedIndex == 1;
            Formulario.껠껧.Enabled = habilitar;
            Formulario.껠껰.Enabled = habilitar;
        }

        /// <summary>
        /// Creates a randomly named file in the folder with FileOptions.DeleteOnClose, so disposing
        /// the stream removes it again. Any exception, such as a missing folder or denied access,
        /// becomes a failure naming the path.
        /// </summary>
        private 꺙 ValidarPermissaoEscrita(string caminho)
        {
            꺙 resultado = new 꺙();
            try
            {
                using (FileStream arquivo = File.Create(Path.Combine(caminho, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                { }
                resultado.꺢(true);
            }
            catch
            {
                resultado.꺢(a.i.껠껓() + caminho + a.i.껓꼃());
            }
            return resultado;
        }

        /// <summary>
        /// Returns the free space of the ready drive whose Name matches the path root under 꺤.꺢,
        /// divided by 2^30 and rounded to two decimals. A root that matches no ready drive, such as
        /// a network share, gives 0, so ValidarEspacoDisco fails for it.
        /// </summary>
        private double ObterEspacoLivre(string caminho)
        {
            long espaco = 0L;
            String raiz = Path.GetPathRoot(caminho);
            foreach (DriveInfo unidade in DriveInfo.GetDrives())
            {
                if (unidade.IsReady && 꺤.꺢(unidade.Name, raiz) == 0)
                {
                    espaco = unidade.TotalFreeSpace;
                    break;
                }
            }
            return Math.Round(espaco / 1073741824.0, 2);
        }

        /// <summary>
        /// Missing notification settings become a new DadosConfiguracaoNotificacoes, which is bound
        /// to the form so the user edits it directly.
        /// </summary>
        private 꺙 CarregarNotificacoes()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                this.ConfiguracaoNotificacoes = contexto.껙().껙();
                if (ConfiguracaoNotificacoes == null)
                {
                    this.ConfiguracaoNotificacoes = new DadosConfiguracaoNotificacoes();
                }
                this.Formulario.껨꼊.Clear();
                this.Formulario.껨꼊.Add(ConfiguracaoNotificacoes);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠꺺());
            }
            return resultado;
        }

        /// <summary>
        /// Nothing is checked unless one of the three notification boxes is checked. Otherwise
        /// destination addresses are required. Destinations and copies are split on a.i.꺺꺪(), empty
        /// entries dropped, and each address tested; every invalid one is wrapped and collected
        /// into a single message.
        /// </summary>
        private 꺙 ValidarNotificacoes()
        {
            꺙 resultado = new 꺙();
            string destinos, copias, invalidos;
            List<string> emails = new List<string>();
            string[] separadores = new string[] { a.i.꺺꺪() };

            this.Formulario.껨꼊.EndEdit();

            if (this.NotificacaoAtiva())
            {
                destinos = ConfiguracaoNotificacoes.emailsDestino;
                if (!String.IsNullOrEmpty(destinos))
                {
                    resultado.꺢(true);
                    emails.AddRange(destinos.Split(separadores, StringSplitOptions.RemoveEmptyEntries));

                    copias = ConfiguracaoNotificacoes.emailsCopia;
                    if (!String.IsNullOrEmpty(copias))
                    {
                        emails.AddRange(copias.Split(separadores, StringSplitOptions.RemoveEmptyEntries));
                    }

                    invalidos = a.i.껮();
                    foreach (string email in emails)
                    {
                        if (!this.EmailValido(email))
                        {
                            if (String.IsNullOrEmpty(invalidos))
                            {
                                invalidos = a.i.껓꼃() + email + a.i.껓꼃();
                            }
                            else
                            {
                                invalidos = invalidos + a.i.껠껠() + email + a.i.껓꼃();
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(invalidos))
                    {
                        resultado.꺢(false);
                        // One of two message texts is chosen depending on whether the collected
                        // invalid addresses contain a.i.껳().
                        if (invalidos.Contains(a.i.껳()))
                        {
                            resultado.꺢(a.i.껠껨() + invalidos + a.i.껠꼊());
                        }
                        else
                        {
                            resultado.꺢(a.i.껠꼔() + invalidos + a.i.껠꼑());
                        }
                    }
                }
                else
                {
                    resultado.꺢(a.i.껠껝());
                    resultado.꺢(new 껱(this.Formulario.껨꼓, this.Formulario.껠껩, this.Formulario.껠껉));
                    resultado.껙(a.i.껠껂());
                }
            }
            else
            {
                resultado.꺢(true);
            }
            return resultado;
        }

        /// <summary>
        /// An address passes only when System.Net.Mail.MailAddress accepts it without throwing and
        /// it also matches the pattern a.i.껠꼋(). Failing either test returns false.
        /// </summary>
        private bool EmailValido(string email)
        {
            bool valido = true;
            Regex formato = new Regex(a.i.껠꼋());
            try
            {
                System.Net.Mail.MailAddress endereco = new System.Net.Mail.MailAddress(email);
                if (!formato.IsMatch(email))
                {
                    return false;
                }
            }
            catch
            {
                valido = false;
            }
            return valido;
        }

        private 꺙 GravarNotificacoes()
        {
            꺙 resultado = new 꺙();
            try
            {
                contexto.껙().꺢(ConfiguracaoNotificacoes);
                resultado.꺢(true);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠꺻());
            }
            return resultado;
        }

        private bool NotificacaoAtiva()
        {
            return (this.Formulario.껠껄.Checked || this.Formulario.껠껤.Checked || this.Formulario.껠꺱.Checked);
        }

        /// <summary>
        /// The four address and option controls follow the same three boxes that decide whether
        /// ValidarNotificacoes checks anything.
        /// </summary>
        public void AtualizarCamposNotificacao()
        {
            bool habilitar = this.NotificacaoAtiva();
            this.Formulario.껠껉.Enabled = habilitar;
            this.Formulario.껠껒.Enabled = habilitar;
            this.Formulario.껠껵.Enabled = habilitar;
            this.Formulario.껠껶.Enabled = habilitar;
        }

        /// <summary>
        /// Loads the internet settings, binds them to 껨껽 and passes the same object to 껽.꺢, so
        /// later 껽 calls in VerificarConexao work with the values edited in the form.
        /// </summary>
        private 꺙 CarregarInternet()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                this.Internet = contexto.껙().껨();

                this.Formulario.껨껽.Clear();
                this.Formulario.껨껽.Add(this.Internet);
                껽.꺢(this.Internet);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠껊());
            }
            return resultado;
        }

        /// <summary>
        /// A failed connection check fails validation with focus on page 껠꼍. An active station may
        /// instead continue when the user answers Yes.
        /// </summary>
        private 꺙 ValidarConexaoInternet()
        {
            꺙 resultado = new 꺙(true);
            resultado = this.VerificarConexao();
            if (!resultado.꺢())
            {
                if (this.EstacaoAtiva())
                {
                    if (CaixaMensagem.Exibir(a.i.껠껭(), a.i.껙껪(), a.i.껠꺘(), IconsMessage.Question, a.i.껙껿(), a.i.껙껚()) == DialogResult.Yes)
                    {
                        resultado.꺢(true);
                    }
                    else
                    {
                        resultado.꺢(new 껱(this.Formulario.껨꼓, Formulario.껠꼍));
                    }
                }
                else
                {
                    resultado.꺢(new 껱(this.Formulario.껨꼓, Formulario.껠꼍));
                }
            }
            return resultado;
        }

        private 꺙 GravarInternet()
        {
            꺙 resultado = new 꺙(true);
            try
            {
                contexto.껙().꺢(this.Internet);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠껛());
            }
            return resultado;
        }

        /// <summary>
        /// Stores the internet settings only after the connection check passes, then validates the
        /// client. Success gets the a.i.껠껖() message. Code -2 calls contexto.꺺(false), and unlike
        /// Inicializar it is not turned into success.
        /// </summary>
        public 꺙 TestarConexao()
        {
            꺙 resultado;
            try
            {
                resultado = this.VerificarConexao();
                if (resultado.꺢())
                {
                    contexto.껙().꺢(this.Internet);
                }
                if (resultado.꺢())
                {
                    resultado = ValidarCliente();
                }
                if (resultado.꺢())
                {
                    resultado.꺢(a.i.껠껖());
                }
                else if (resultado.꺼() == -2)
                {
                    contexto.꺺(false);
                }
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠껟());
            }

            return resultado;
        }

        /// <summary>
        /// Starts from a failed result whose message already includes 껽.껓(), so any path that does
        /// not reach success returns that text. EndEdit commits the form's internet edits first.
        /// </summary>
        private 꺙 VerificarConexao()
        {
            꺙 resultado = new 꺙(false, a.i.껠껺());
            resultado.꺢(resultado.껙() + a.i.껠껕() + 껽.껓());
            resultado.꺢(resultado.껙() + a.i.껠꼇());

            this.Formulario.껨껽.EndEdit();

            try
            {
                // Both checks must pass, and the second runs only when the first succeeds. Success
                // calls contexto.꺺(true); an exception calls contexto.꺺(false), is logged, and
                // leaves the prepared failure.
                if (껽.꼊().꺢() && new 껸().껊().꺢())
                {
                    contexto.꺺(true);
                    resultado.꺢(true);
                }
            }
            catch
            {
                contexto.꺺(false);
                껫.꺢(contexto.꺢(), a.i.껠꼁());
            }
            return resultado;
        }

        /// <summary>
        /// A station counts as active only with a linked station, a loaded client and contract
        /// state 1. A missing client or any other state makes it inactive.
        /// </summary>
        private bool EstacaoAtiva()
        {
            bool ativa = true;

            if (EstacaoVinculada == null || Cliente == null || (Cliente != null && Cliente.situacaoContrato != 1))
            {
                ativa = false;
            }

            return ativa;
        }

        /// <summary>
        /// Starts only when the 꺤.꺢 comparison between 꺫.껙(a.i.껻(), 1) and 껬.껙() returns 0, then
        /// runs contexto.꼇() and Servico.꺢() in order. Any exception becomes the logged a.i.껠꼎()
        /// failure.
        /// </summary>
        public 꺙 IniciarServico()
        {
            꺙 resultado = new 꺙();
            try
            {
                if (꺤.꺢(꺫.껙(a.i.껻(), 1), 껬.껙()) == 0)
                {
                    resultado.꺢(true);
                }
                else
                {
                    resultado.꺢(a.i.껠꼀());
                }

                if (resultado.꺢())
                {
                    resultado = contexto.꼇();
                }
                if (resultado.꺢())
                {
                    resultado = Servico.꺢();
                }
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠꼎());
            }

            return resultado;
        }

        /// <summary>
        /// Returns the service's own stop result and turns an exception into the logged a.i.껠꺚()
        /// failure.
        /// </summary>
        public 꺙 PararServico()
        {
            try
            {
                return Servico.껙();
            }
            catch
            {
                return 껫.껙(contexto.꺢(), a.i.껠꺚());
            }
        }

        /// <summary>
        /// The index refers to listas.EmAndamento. Buttons are only enabled here, and only while
        /// Servico.꺼() is true: state -6 enables 껠꺝, and states -1 to -4 and -7 enable 껨꺘.
        /// CarregarBackups puts these states in EmAndamento only for tipo other than 1.
        /// </summary>
        public void SelecionarBackup(int indice)
        {
            DadosBackup backup = listas.EmAndamento[indice];
            if (Servico.꺼())
            {
                if (backup.situacao == -6)
                {
                    this.Formulario.껠꺝.Enabled = true;
                }
                if (backup.situacao == -1 || backup.situacao == -2 || backup.situacao == -3 || backup.situacao == -4 || backup.situacao == -7)
                {
                    this.Formulario.껨꺘.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Resets the selected in-progress backup to state 0, which CarregarBackups lists under
        /// Agendados, with prazo 1 and an upload identifier of a.i.껮(). It then stores the record,
        /// disables 껨꺘 and sets RecarregarBackups.
        /// </summary>
        public 꺙 ReprocessarBackup(int indice)
        {
            꺙 resultado = new 꺙();
            try
            {
                DadosBackup backup = listas.EmAndamento[indice];
                backup.situacao = 0;
                backup.prazo = 1;
                backup.uploadID = a.i.껮();
                contexto.껙().꺢(backup);
                this.Formulario.껨꺘.Enabled = false;
                this.RecarregarBackups = true;
                resultado.꺢(true);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠껽());
            }
            return resultado;
        }

        /// <summary>
        /// Puts the selected backup back into state 5, an in-progress state, clears the retry count
        /// and the upload identifier, stores the record and sets RecarregarBackups.
        /// </summary>
        public 꺙 RetomarEnvio(int indice)
        {
            꺙 resultado = new 꺙();
            try
            {
                DadosBackup backup = listas.EmAndamento[indice];
                backup.situacao = 5;
                backup.quantidadeTentativaReenvio = 0;
                backup.uploadID = a.i.껮();
                // A record whose adaptarUploadS3 is 1 is logged with its sequencial, moved to 2,
                // and gets hashArquivoResultado recomputed from its result file with 꺤.껓 before it
                // is stored.
                if (backup.adaptarUploadS3 == 1)
                {
                    껫.꺢(contexto.꺢(), a.i.꼃() + backup.sequencial.ToString() + a.i.껌());
                    backup.adaptarUploadS3 = 2;
                    backup.hashArquivoResultado = 꺤.껓(backup.caminhoArquivoResultado);
                }
                contexto.껙().꺢(backup);
                this.Formulario.껠꺝.Enabled = true;
                this.RecarregarBackups = true;
                resultado.꺢(true);
            }
            catch
            {
                resultado = 껫.껙(contexto.꺢(), a.i.껠꼓());
            }
            return resultado;
        }

        /// <summary>
        /// Holds the three backup groups built by CarregarBackups and shown by AtualizarGrades. The
        /// constructor creates all three lists empty, so consumers can add to them and bind them
        /// without null checks.
        /// </summary>
        public class ListasBackup
        {
            public List<DadosBackup> EmAndamento;
            public List<DadosBackup> Agendados;
            public List<DadosBackup> Historico;

            public ListasBackup()
            {
                this.EmAndamento = new List<DadosBackup>();
                this.Agendados = new List<DadosBackup>();
                this.Historico = new List<DadosBackup>();
            }
        }
    }
}
