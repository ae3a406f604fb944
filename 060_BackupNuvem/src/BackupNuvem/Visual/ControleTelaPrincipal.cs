/*
 * Runs the main window of the cloud backup agent. It loads the schedule, settings, notification
 * and internet records from the database into the form's binding sources, checks them and saves
 * them back. It also sorts the stored backups into three grids that are refreshed through a
 * background worker. inicializar and gravar are chains of steps that pass a Retorno along, and
 * each step runs only if the one before succeeded; a failed Retorno often carries a FocusTarget
 * naming the tab and control to highlight. State is shared through the iDados* objects bound to
 * the form, the ListasBackups snapshot behind the grid rows and static DadosAplicacao fields.
 */
using System;
using System.Windows.Forms;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using System.Text;
using System.Data;
using System.IO;
using Criptografia;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Collections.Generic;
using ConexoesDBODBC;
using System.ComponentModel;
using AcoesADM;
using System.Threading;
using System.Net;
using Microsoft.Office.Interop.Outlook;
using ServicoBackupNuvem;
using 꺢;
using Application = System.Windows.Forms.Application;
using Exception = System.Exception;

namespace BackupNuvem.Visual
{
    /// <summary>
    /// One instance serves one main window: the constructor creates the Principal form and hands it
    /// this controller, so the form's event handlers call back into the public methods below.
    /// </summary>
    public class ControleTelaPrincipal
    {
        #region ListasBackups

        /// <summary>
        /// Snapshot of one grid refresh, with backups split by situacao into in progress, upcoming
        /// and history; the constructor creates all three lists empty, so consumers never meet a
        /// null list.
        /// </summary>
        public class ListasBackups
        {
            #region Atributos
            /// <summary>
            /// Filled by carregarGridsBackups; only the history list is re-sorted there, the other
            /// two keep the ascending DATA_HORA_AGENDADA order of the query.
            /// </summary>
            public List<DadosBackup> backupsAndamento;
            public List<DadosBackup> backupsProximos;
            public List<DadosBackup> backupsHistorico;
            #endregion

            public ListasBackups()
            {
                backupsAndamento = new List<DadosBackup>();
                backupsProximos = new List<DadosBackup>();
                backupsHistorico = new List<DadosBackup>();
            }
        }

        #endregion

        #region Atributos
        /// <summary>
        /// Last snapshot received in atualizarGrids; habilitaBotoesRefazerReenviar, refazerBackup
        /// and reenviarBackup index its backupsAndamento list with a grid row number, so it must
        /// match what DataGridView2 shows.
        /// </summary>
        private ListasBackups iBackupsGrids;
        private ControleAplicacao iControleAplicacao;
        /// <summary>
        /// Used only by gravar, to rebuild the schedule through GerarAgenda after the stored agenda
        /// changes.
        /// </summary>
        private FuncoesBancoBackup iControleAgendamentos;

        /// <summary>
        /// Set to true after refazerBackup or reenviarBackup queues a backup again; this class only
        /// writes it.
        /// </summary>
        public bool ibAtualizarGridsBackupsAgora { get; set; }
        public Principal iFormPrincipal { get; set; }
        public ServicoBackupNuvemController iControleProcessoBackup { get; set; }
        /// <summary>
        /// While true, habilitarBotaoGravar leaves the save button as it is, so a tab change does
        /// not enable it.
        /// </summary>
        public bool ibTrocandoTabPage { get; set; }

        /// <summary>
        /// iDadosCliente and iDadosEstacaoVinculada are not bound to controls; isAgenteConfigurado
        /// treats a null value in either, or a contract situation other than 1, as an unconfigured
        /// agent.
        /// </summary>
        public DadosCliente iDadosCliente { get; set; }
        /// <summary>
        /// The internet, agenda, settings and notification objects are each the single item added
        /// to a BindingSource by the carregar methods, so control edits land in these same
        /// instances that the gravar methods later save.
        /// </summary>
        public DadosInternet iDadosInternet { get; set; }
        public DadosAgenda iDadosAgenda { get; set; }
        public DadosConfiguracoes iDadosConfiguracoes { get; set; }
        public DadosEstacaoVinculada iDadosEstacaoVinculada { get; set; }
        public DadosConfiguracaoNotificacoes iDadosConfiguracaoNotificacoes { get; set; }
        #endregion

        /// <summary>
        /// Only creates the form; the backup controller, the schedule helper and the grid lists
        /// stay null until inicializar runs, so inicializar must come before any other method.
        /// </summary>
        public ControleTelaPrincipal(ControleAplicacao aControleAplicacao)
        {
            iControleAplicacao = aControleAplicacao;
            iFormPrincipal = new Principal(aControleAplicacao, this);
        }

        #region inicializar
        public Retorno inicializar()
        {
            // Service mode is derived from whether the current connection string points to a
            // remote database.
            DadosAplicacao.ibModoServico = iControleAplicacao.iConexao.isConexaoRemota(DadosAplicacao.isConexao);

            iFormPrincipal.Text = DadosAplicacao.getTextoVersao();
            iFormPrincipal.TextBox25.Text = DadosAplicacao.isConexao;

            iControleProcessoBackup = new ServicoBackupNuvemController(iControleAplicacao.iControleBanco);
            iControleAgendamentos = new FuncoesBancoBackup(iControleAplicacao.iConexao);

            iBackupsGrids = new ListasBackups();

            // Start-up chain: service controller, database availability, data load, online licence
            // check, background workers; the first failure skips the rest but the result still
            // reaches the save-button step at the end.
            Retorno lRetorno = iControleProcessoBackup.Inicializar();

            if (lRetorno.ibSucesso)
                lRetorno = iControleAplicacao.isProcessamentoBancoLiberado();

            if (lRetorno.ibSucesso)
                lRetorno = carregarDados();

            if (lRetorno.ibSucesso)
            {
                lRetorno = verificarLiberacao();
                // verificarLiberacao sets -2 in its WebException handler, meaning no internet; it
                // is turned into success so the window still opens offline, and the -2 branch
                // below decides what to tell the user.
                if (lRetorno.iiCodigoAdicional == -2) lRetorno.ibSucesso = true;
            }

            // The workers start only after the licence check, so the grids are not refreshed for
            // an agent whose contract was refused.
            if (lRetorno.ibSucesso)
                inicializarBackgroundWorkers();

            // ibOperacaoAbortada is set when the user was already told the contract is inactive,
            // so no further message is shown.
            if (lRetorno.ibSucesso && !lRetorno.ibOperacaoAbortada)
            {
                if (lRetorno.iiCodigoAdicional == -2)
                {
                    // Offline with an unconfigured agent: shows the network error, points the user
                    // at the internet tab (TabPage4) and marks the connection inactive; an already
                    // configured agent opens offline without a warning.
                    if (!isAgenteConfigurado())
                    {
                        MessageBox.Show(lRetorno.isMensagemRetorno, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage4);
                        iControleAplicacao.ibConexaoInternetAtiva = false;
                    }
                }
                else
                {
                    // With no linked station, for example after verificarLiberacao or
                    // validarDadosEstacao deleted it, stored paths may belong to another machine,
                    // so they are blanked and must be entered again here.
                    if (iDadosEstacaoVinculada == null && iDadosConfiguracoes.definirCaminhoTemporario == 1)
                    {
                        iDadosConfiguracoes.caminhoTemporario = "";
                        iFormPrincipal.TextBox1.Text = "";

                        MessageBox.Show("É necessário configurar o caminho da pasta temporária em que o backup será salvo ao alterar a estação.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                    }

                    if (iDadosEstacaoVinculada == null && iDadosConfiguracoes.salvarCopiaLocal == 1)
                    {
                        iDadosConfiguracoes.caminhoCopiaLocal = "";
                        iFormPrincipal.TextBox9.Text = "";

                        // Both paths are cleared, but only one warning is shown: if the
                        // temporary-path check already set a focus target, the local-copy message
                        // is skipped.
                        if (lRetorno.iFocoTela == null)
                        {
                            MessageBox.Show("É necessário configurar o caminho para salvar a cópia local do banco ao alterar a estação.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox9);
                        }
                    }
                }
            }

            // Nothing has been edited yet at this point, so saving starts disabled whatever the
            // outcome above.
            desabilitarBotaoGravar();

            return lRetorno;
        }

        /// <summary>
        /// The service is stopped first; if stopping fails, the workers keep running and the form
        /// stays open, and the error is returned to the caller.
        /// </summary>
        public Retorno finalizar()
        {
            Retorno lRetorno = new Retorno(true);
            try
            {
                if (iControleProcessoBackup != null && iControleProcessoBackup.IsExecutando())
                    lRetorno = iControleProcessoBackup.PararServico();
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao interromper o processo.", e);
            }

            if (lRetorno.ibSucesso)
            {
                finalizarBackgroundWorkers();
                iFormPrincipal.Close();
            }

            return lRetorno;
        }

        /// <summary>
        /// Button2 is the save button: it stays disabled only when a station is linked and the
        /// registry "conexao" value equals the current connection string; otherwise the user is
        /// invited to save, which writes that registry value through gravarDadosAcoesADM.
        /// </summary>
        public void abrirTela()
        {
            iFormPrincipal.Show();
            iFormPrincipal.Activate();

            if (iDadosEstacaoVinculada != null && Utils.compararString(
                    RegistroSistema.LerValor("conexao", 1), DadosAplicacao.isConexao) == 0)
                desabilitarBotaoGravar();
            else
                habilitarBotaoGravar();
        }
        /// <summary>
        /// Hides the form instead of closing it, so the workers and the tray icon keep running; the
        /// balloon tip is shown for 5000 ms.
        /// </summary>
        public void minimizarBandeja()
        {
            iFormPrincipal.Hide();
            iFormPrincipal.NotifyIcon1.ShowBalloonTip(5000);
        }
        #endregion

        #region Métodos de carregarDados

        /// <summary>
        /// Loads the four bound tabs in order, then the client and the linked station; the first
        /// failure stops the chain, and a station record may start the backup service
        /// automatically.
        /// </summary>
        public Retorno carregarDados()
        {
            Retorno lRetorno = new Retorno();

            lRetorno = carregarDadosAgenda();

            if (lRetorno.ibSucesso)
                lRetorno = carregarDadosConfiguracoes();

            if (lRetorno.ibSucesso)
                lRetorno = carregarDadosNotificacoes();

            if (lRetorno.ibSucesso)
                lRetorno = carregarDadosInternet();

            if (lRetorno.ibSucesso)
            {
                try
                {
                    // The cached client is read before the station, because the auto-start check
                    // below needs its contract situation.
                    iDadosCliente = iControleAplicacao.iControleBanco.getDadosCliente();
                }
                catch (Exception e)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                        "Ocorreu um erro ao carregar os dados do cliente.", e);
                }
            }

            if (lRetorno.ibSucesso)
            {
                try
                {
                    iDadosEstacaoVinculada = iControleAplicacao.iControleBanco.getDadosEstacaoVinculada();

                    if (iDadosEstacaoVinculada != null)
                    {
                        // modoInicializacao 1 checks RadioButton2 and 0 checks RadioButton1; any
                        // other value leaves both unchecked.
                        iFormPrincipal.RadioButton2.Checked = iDadosEstacaoVinculada.modoInicializacao == 1;
                        iFormPrincipal.RadioButton1.Checked = iDadosEstacaoVinculada.modoInicializacao == 0;

                        // Auto-start happens when the station is set to start automatically or the
                        // application itself was launched automatically, the cached contract
                        // situation is 1 and the service is not already running.
                        if (iFormPrincipal.RadioButton2.Checked || iControleAplicacao.ibIniciadoAutomatico)
                        {
                            if (iDadosCliente != null && iDadosCliente.situacaoContrato == 1)
                            {
                                if (!iControleProcessoBackup.IsExecutando())
                                {
                                    // A failed start is only shown to the user; lRetorno keeps its
                                    // success, so loading continues.
                                    Retorno lRetornoIniciarProcesso = iControleProcessoBackup.IniciarServico();
                                    if (!lRetornoIniciarProcesso.ibSucesso)
                                    {
                                        MessageBox.Show(iFormPrincipal, "Ocorreu um erro ao iniciar o processo automaticamente. " +
                                                                        lRetornoIniciarProcesso.isMensagemRetorno, "Erro",
                                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                        "Ocorreu um erro ao carregar os dados da estação vinculada.", e);
                }
            }

            return lRetorno;
        }
        /// <summary>
        /// Reloads every tab through carregarDados without repeating the licence check or
        /// restarting the workers, then disables saving because the form now matches the database.
        /// </summary>
        public Retorno recarregarDados()
        {
            //Limpando as fontes de dados das abas, pois ao chamar o método .Clear os eventos Binding complete estavam
            //sendo disparados causando problemas.
            iFormPrincipal.BindingSource7.Clear();
            iFormPrincipal.BindingSource1.Clear();
            iFormPrincipal.BindingSource6.Clear();
            iFormPrincipal.BindingSource5.Clear();

            Retorno lRetorno = carregarDados();
            desabilitarBotaoGravar();
            return lRetorno;
        }
        #endregion

        #region Métodos de gravar

        /// <summary>
        /// Save order: validation, warning dialogs, privileged system actions, per-tab saves, then
        /// schedule regeneration; a failure in any step before the saves leaves the database
        /// untouched.
        /// </summary>
        public Retorno gravar()
        {
            Retorno lRetorno;
            DadosAgenda lAgendaAntiga = null;

            lRetorno = validarDados();

            if (lRetorno.ibSucesso)
                lRetorno = validarAdvertencias();

            if (lRetorno.ibSucesso)
                lRetorno = gravarDadosAcoesADM();

            // The stored agenda is read before gravarDados overwrites it, so foiAlterado compares
            // against the previous version; if reading fails, the error is only logged and
            // lAgendaAntiga stays null.
            try
            {
                lAgendaAntiga = iControleAplicacao.iControleBanco.getDadosAgenda();
            }
            catch (Exception e)
            {
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao obter agenda antiga.", e);
            }

            if (lRetorno.ibSucesso)
                lRetorno = gravarDados();

            if (lRetorno.ibSucesso)
            {
                // GerarAgenda runs only when the schedule differs from the stored one, and its
                // Retorno becomes the result; the button is disabled even if it fails, because the
                // tab data is already saved.
                if (iDadosAgenda.foiAlterado(lAgendaAntiga))
                    lRetorno = iControleAgendamentos.GerarAgenda();

                desabilitarBotaoGravar();
            }

            return lRetorno;
        }

        /// <summary>
        /// Tabs are validated in the same order as they are saved, stopping at the first failure;
        /// the internet check makes network requests and may ask the user, so it runs after the
        /// cheaper local checks.
        /// </summary>
        private Retorno validarDados()
        {
            Retorno lRetorno = validarDadosAgenda();

            if (lRetorno.ibSucesso)
                lRetorno = validarDadosConfiguracoes();

            if (lRetorno.ibSucesso)
                lRetorno = validarDadosNotificacoes();

            if (lRetorno.ibSucesso)
                lRetorno = validarDadosInternet();

            // Checked last, after the network test; it also reloads iDadosEstacaoVinculada from
            // the database as a side effect.
            if (lRetorno.ibSucesso)
                lRetorno = validarDadosEstacao();

            return lRetorno;
        }

        /// <summary>
        /// Warnings differ from validation because the user may accept them; answering No sets both
        /// ibSucesso false and ibOperacaoAbortada so that gravar stops without an error message.
        /// </summary>
        private Retorno validarAdvertencias()
        {
            Retorno lRetorno;

            try
            {
                //Advertência backup completo
                lRetorno = validarAdvertenciasBackupCompleto();

                //Advertência no servidor
                if (lRetorno.ibSucesso)
                {
                    string lsNomeMaquinaLocal = Environment.MachineName;
                    string lsNomeMaquinaServidor;

                    // Asks the database server for its machine name and reads the first cell; an
                    // empty result throws, and the catch below turns that into an error Retorno.
                    using (DataTable lDtSelect = iControleAplicacao.iConexao.getDadosSelect("SELECT PROPERTY ('MachineName') AS NOME_MAQUINA_SERVIDOR", "Nome do servidor do banco."))
                        lsNomeMaquinaServidor = lDtSelect.Rows[0][0].ToString();

                    // A match means the agent runs on the database server itself; the comparison
                    // goes through Utils.compararString, as every name comparison in this class
                    // does.
                    if (Utils.compararString(lsNomeMaquinaLocal, lsNomeMaquinaServidor) == 0)
                    {
                        DialogResult lResultado = MessageBox.Show(
                            "O serviço de backup em nuvem está configurado na mesma máquina que é servidor de banco de dados, isto causará uma perda de performance nos processos do sistema. Deseja continuar?",
                            "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        if (lResultado == DialogResult.No)
                        {
                            lRetorno.ibSucesso = false;
                            lRetorno.ibOperacaoAbortada = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu ao verificar as advertências.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Saves schedule, settings, notifications and internet, then the station record; when no
        /// station exists one is created, so saving here links the agent to this machine by its
        /// name.
        /// </summary>
        private Retorno gravarDados()
        {
            Retorno lRetorno = new Retorno();

            lRetorno = gravarDadosAgenda();

            if (lRetorno.ibSucesso)
                lRetorno = gravarDadosConfiguracoes();

            if (lRetorno.ibSucesso)
                lRetorno = gravarDadosNotificacoes();

            if (lRetorno.ibSucesso)
                lRetorno = gravarDadosInternet();

            if (lRetorno.ibSucesso)
            {
                try
                {
                    // A new DadosEstacaoVinculada is created when this machine has no link yet;
                    // from then on isAgenteConfigurado sees a station.
                    if (iDadosEstacaoVinculada == null)
                        iDadosEstacaoVinculada = new DadosEstacaoVinculada();

                    // Always the local machine name, which validarDadosEstacao later compares
                    // against on other machines.
                    iDadosEstacaoVinculada.nomeEstacao = Environment.MachineName;

                    if (iFormPrincipal.RadioButton2.Checked)
                        iDadosEstacaoVinculada.modoInicializacao = 1;
                    else
                        iDadosEstacaoVinculada.modoInicializacao = 0;

                    // The mode saved here is the same one carregarDados reads back to set the
                    // radio buttons: 1 for RadioButton2, 0 otherwise.
                    iControleAplicacao.iControleBanco.salvarDadosEstacaoVinculada(iDadosEstacaoVinculada);

                    lRetorno.ibSucesso = true;
                }
                catch (Exception e)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                        "Ocorreu um erro ao gravar os dados da estação vinculada.", e);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Builds one batch of system actions and runs them together through executarAcoesADM,
        /// which returns a single integer code; 0 is success, and every other code is turned into a
        /// user message by the switch below.
        /// </summary>
        private Retorno gravarDadosAcoesADM()
        {
            Retorno lRetorno = new Retorno();
            int liRetornoAcoesADM = 0;
            // The batch is filled in order: an optional log action, service interaction, registry
            // keys, service start mode, application start mode, service logon.
            GerenciaExecucaoAcoesADM lAcoesADM = new GerenciaExecucaoAcoesADM();
            Acao laAcao;

            string lsInicializacaoAutomatica;

            // "1" when RadioButton2 is checked; the same string sets the start mode of both the
            // service and the application.
            if (iFormPrincipal.RadioButton2.Checked)
                lsInicializacaoAutomatica = "1";
            else
                lsInicializacaoAutomatica = "0";

            try
            {
                //Add Ação para gerar o Log
                if (ControleLog.ibGerarLogTxt)
                    lAcoesADM.adicionarAcao(new Acao("GerarLog"));

                //Add Ação para permitir a interação do usuário com o serviço
                laAcao = new Acao("PermitirInteracaoServico");
                // The SID of the current user is passed together with the service name.
                laAcao.adicionarParametro("@Servico", "ServicoBackupNuvem");
                laAcao.adicionarParametro("@SID", UserSid.GetCurrentUserSid());

                lAcoesADM.adicionarAcao(laAcao);

                //Add Ação para Gravar as chaves no local machine
                laAcao = new Acao("GravarHKLM");
                // Two key/value pairs go into one action as repeated @Chave/@Valor parameters,
                // each @Valor right after its @Chave; iniciarProcesso and abrirTela later read the
                // "conexao" value back to detect unsaved connection changes.
                laAcao.adicionarParametro("@CaminhoChave", "SOFTWARE\\Fabrikam Informatica\\BackupNuvem");
                laAcao.adicionarParametro("@Chave", "conexao");
                laAcao.adicionarParametro("@Valor", DadosAplicacao.isConexao);
                laAcao.adicionarParametro("@Chave", "diretorio");
                laAcao.adicionarParametro("@Valor", DadosAplicacao.isDiretorioAplicacao);

                lAcoesADM.adicionarAcao(laAcao);

                //Add Ação para Alterar o modo de inicialização do servico
                laAcao = new Acao("DefinirInicializacaoServico");
                // Service start mode follows the same radio button choice as the application start
                // mode below.
                laAcao.adicionarParametro("@Servico", "ServicoBackupNuvem");
                laAcao.adicionarParametro("@InicializacaoAutomatica", lsInicializacaoAutomatica);

                lAcoesADM.adicionarAcao(laAcao);

                //Add Ação para Alterar o modo de inicialização da aplicação
                laAcao = new Acao("DefinirInicializacaoAplicacao");
                // Builds a quoted command line plus an argument; for a directory C:\App and a
                // domain name BackupNuvem.exe it yields "C:\App\BackupNuvem.exe"
                // iniciarMinimizado, with the path in quotes so spaces survive.
                laAcao.adicionarParametro("@CaminhoAplicacao", "\"" + DadosAplicacao.isDiretorioAplicacao + "\\" + AppDomain.CurrentDomain.FriendlyName + "\" iniciarMinimizado");
                laAcao.adicionarParametro("@DescricaoAplicacao", "Agente de Backup em Nuvem");
                laAcao.adicionarParametro("@InicializacaoAutomatica", lsInicializacaoAutomatica);

                lAcoesADM.adicionarAcao(laAcao);

                //Add Ação para alterar o logon do serviço
                if (iDadosConfiguracoes.salvarCopiaLocal == 1 && iDadosConfiguracoes.tipoCaminhoCopiaLocal == 1)
                {
                    // Network copy (salvarCopiaLocal 1 with tipoCaminhoCopiaLocal 1): the service
                    // logs on as the network user, and the in-memory clear password is encrypted
                    // with Senha before being passed; an empty password is sent as an empty
                    // string.
                    string lsSenhaCryp;
                    if (!string.IsNullOrEmpty(iDadosConfiguracoes.senhaUsuarioCaminhoRede))
                    {
                        Senha lSenha = new Senha();
                        lsSenhaCryp = lSenha.Criptografa(iDadosConfiguracoes.senhaUsuarioCaminhoRede);
                    }
                    else
                        lsSenhaCryp = "";

                    laAcao = new Acao("DefinirLogonServico");
                    laAcao.adicionarParametro("@Usuario", iDadosConfiguracoes.nomeUsuarioCaminhoRede);
                    laAcao.adicionarParametro("@Senha", lsSenhaCryp);
                    laAcao.adicionarParametro("@Servico", "ServicoBackupNuvem");

                    lAcoesADM.adicionarAcao(laAcao);
                }
                else
                {
                    // Any other configuration puts the service back on LocalSystem with an empty
                    // password.
                    laAcao = new Acao("DefinirLogonServico");
                    laAcao.adicionarParametro("@Servico", "ServicoBackupNuvem");
                    laAcao.adicionarParametro("@Usuario", "LocalSystem");
                    laAcao.adicionarParametro("@Senha", "");

                    lAcoesADM.adicionarAcao(laAcao);
                }

                // The executor is given the application directory before it runs.
                lAcoesADM.isDiretorioAplicacao = DadosAplicacao.isDiretorioAplicacao;

                // One call runs the whole batch.
                liRetornoAcoesADM = lAcoesADM.executarAcoesADM();

                //Verificar retorno
                lRetorno.ibSucesso = liRetornoAcoesADM == 0;

                // The codes -2 and 1057 share one message; an unlisted code is reported with its
                // number, for example "Erro desconhecido: 5".
                switch (liRetornoAcoesADM)
                {
                    case 0:   //Sucesso
                        lRetorno.ibSucesso = true;
                        break;
                    case -2:     //Retorno comum quando a senha informada no logon do serviço está inválida ou o usuário 
                    case 1057:   //não tenha permissão de Logon no serviço
                        lRetorno.isMensagemRetorno = "Usuário do caminho de rede inválido.";
                        break;
                    case -6:     //Erro ao Alterar modo de inicialização da aplicação
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao definir o modo de inicialização da aplicação.";
                        break;
                    case -5:     //Erro ao Alterar o modo de inicialização do serviço
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao definir o modo de inicialização do serviço.";
                        break;
                    case -3:     //Erro ao permitir a interação do usuário com o serviço
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao permitir a interação do usuário com o serviço.";
                        break;
                    case -4:     //Erro ao gravar as chaves no local machine
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao gravar as chaves no registro LocalMachine.";
                        break;
                    case -1:     //Erro em todas as Ações
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao gravar os dados com permissão de Administrador.";
                        break;
                    case 13:     //Erro ao dar o Logon no serviço
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao dar permissão de logon como serviço ao usuário informado.";
                        break;
                    default:     //Erro desconhecido
                        lRetorno.isMensagemRetorno = "Erro desconhecido: " + liRetornoAcoesADM;
                        break;
                }
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao gravar os dados com permissão de Administrador.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Compares the station linked in the database with this machine; with no cached client
        /// record the station link is deleted instead, so an agent without a client never keeps a
        /// link.
        /// </summary>
        private Retorno validarDadosEstacao()
        {
            Retorno lRetorno = new Retorno(true);

            try
            {
                // Reads the client from the database, not from iDadosCliente, so a client saved in
                // the meantime by verificarLiberacao is seen here.
                DadosCliente lDadosCliente = iControleAplicacao.iControleBanco.getDadosCliente();
                if (lDadosCliente != null)
                {
                    iDadosEstacaoVinculada = iControleAplicacao.iControleBanco.getDadosEstacaoVinculada();

                    // Fails when another machine name is linked; an empty link (null) passes, and
                    // gravarDados will then link this machine.
                    if (iDadosEstacaoVinculada != null && Utils.compararString(Environment.MachineName, iDadosEstacaoVinculada.nomeEstacao) != 0)
                    {
                        lRetorno.ibSucesso = false;
                        lRetorno.isMensagemRetorno = "O agente de backup em nuvem está configurado para ser executado em outra estação. Estação configurada: '" + iDadosEstacaoVinculada.nomeEstacao + "'. Para desativar o serviço na máquina vinculada, acesse a opção \"Backup em Nuvem\" no menu \"Utilitários\" dentro do sistema.";
                    }
                }
                else
                {
                    // Without a client record the station link is removed, which makes
                    // isAgenteConfigurado false from then on.
                    iControleAplicacao.iControleBanco.excluirDadosEstacaoVinculada();
                }
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao validar os dados da estação vinculada.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Online licence check: authenticates, fetches the client record from the server as JSON,
        /// stores it locally and succeeds only when situacaoContrato is 1; a network failure comes
        /// back marked with iiCodigoAdicional -2.
        /// </summary>
        private Retorno verificarLiberacao()
        {
            int liStatusContato;

            BackupUtils lUtils = new BackupUtils(iControleAplicacao.iConexao);

            // The contract situation cached before the server call is kept, so a change from
            // inactive to active can be detected afterwards; with no cached client the code is -1
            // and the previous situation is 0.
            if (iDadosCliente != null)
            {
                DadosAplicacao.iiCodigoCliente = iDadosCliente.codigoCliente;
                liStatusContato = iDadosCliente.situacaoContrato;
            }
            else
            {
                DadosAplicacao.iiCodigoCliente = -1;
                liStatusContato = 0;
            }

            Retorno lRetorno;

            try
            {
                // Authentication must succeed before the release query; a failure skips to the
                // logging branch below.
                lRetorno = funcoesWeb.Autenticar();

                if (lRetorno.ibSucesso)
                {
                    lRetorno = lUtils.verificarLiberacao();

                    if (lRetorno.ibSucesso)
                    {
                        // The server answer arrives as JSON in isMensagemRetorno and replaces the
                        // cached client, both in memory and in the database.
                        iDadosCliente = JsonConvert.DeserializeObject<DadosCliente>(lRetorno.isMensagemRetorno);
                        iControleAplicacao.iControleBanco.salvarDadosCliente(iDadosCliente);

                        // With no client cached at start-up (-1), the code comes from the server
                        // answer.
                        if (DadosAplicacao.iiCodigoCliente == -1)
                            DadosAplicacao.iiCodigoCliente = iDadosCliente.codigoCliente;

                        // Only situacaoContrato 1 counts as released.
                        lRetorno.ibSucesso = iDadosCliente.situacaoContrato == 1;

                        if (lRetorno.ibSucesso)
                        {
                            // Example: cached 0 and server 1 triggers the password change on
                            // ControleAplicacao, whose Retorno becomes the result; cached 1 and
                            // server 1 skips it.
                            if (liStatusContato != 1)
                            {
                                lRetorno = iControleAplicacao.alterarSenhaUsuarioDorlanoDba();
                            }
                        }
                        else //Se status do contrato diferente de ativo do servidor
                        {
                            // Inactive contract: the station link is removed, the user may open
                            // the activation page whose URL comes from funcoesWeb, and the result
                            // stays failed but marked aborted, so inicializar shows no second
                            // message.
                            iControleAplicacao.iControleBanco.excluirDadosEstacaoVinculada();

                            DialogResult lResultado = MessageBox.Show("A empresa não possui o serviço de Backup em Nuvem ativo. Deseja ativar agora?",
                                 "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                            if (lResultado == DialogResult.Yes)
                                Process.Start(funcoesWeb.ObterUrlSgd());

                            lRetorno.ibOperacaoAbortada = true;
                        }
                    }
                }
                else
                {
                    // The detailed reason is always logged; the user sees it only in development
                    // or test mode.
                    ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao efetuar login: " + lRetorno.isMensagemRetorno);

                    if (DadosAplicacao.isModoDesenv() || DadosAplicacao.isModoTeste())
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao efetuar a autenticação no servidor:" + lRetorno.isMensagemRetorno;
                    else
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao efetuar a autenticação no servidor.";
                }
            }
            catch (WebException web)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Não foi possível se conectar com a internet. Verifique sua conexão.", web);
                // -2 marks a network failure; inicializar turns it into offline success and
                // testarConexao marks the internet connection inactive.
                lRetorno.iiCodigoAdicional = -2;
            }
            catch (Exception e)
            {
                // Any other exception is logged and returned as a plain failure without the -2
                // mark.
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Ocorreu um erro ao verificar a liberação do serviço.", e);
            }

            return lRetorno;
        }

        #endregion

        #region Métodos grids atualizarGrids

        /// <summary>
        /// Reads all backups ordered by scheduled time, splits them into a new ListasBackups and
        /// hands it to BackgroundWorker2.ReportProgress with progress 1, so atualizarGrids receives
        /// it through the worker's ProgressChanged event; errors are only logged and the grids keep
        /// their previous data.
        /// </summary>
        public void carregarGridsBackups()
        {
            try
            {
                ListasBackups lBackupsGrids = new ListasBackups();

                // DadosBackup.isSQL supplies the base query, and the ORDER BY gives the upcoming
                // and in-progress lists ascending time order.
                string lsSql = DadosBackup.isSQL + " ORDER BY DATA_HORA_AGENDADA";

                using (DataTable lDtBackups = iControleAplicacao.iConexao.getDadosSelect(lsSql, "GEBACKUP_NUVEM_BACKUPS"))
                {
                    DadosBackup lDadosBackup;

                    foreach (DataRow lDataRow in lDtBackups.Rows)
                    {
                        lDadosBackup = new DadosBackup(lDataRow);
                        // Routing by situacao: 0 goes to upcoming; 1 to 7 to in progress; -9, -8,
                        // -5 and 8 to history; any value not listed is dropped from all grids.
                        switch (lDadosBackup.situacao)
                        {
                            case 0:
                                lBackupsGrids.backupsProximos.Add(lDadosBackup);
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                lBackupsGrids.backupsAndamento.Add(lDadosBackup);
                                break;
                            case -9:
                            case -8:
                            case -5:
                            case 8:
                                lBackupsGrids.backupsHistorico.Add(lDadosBackup);
                                break;
                            case -7:
                            case -6:
                            case -4:
                            case -3:
                            case -2:
                            case -1:
                                // For -7, -6 and -4 to -1 the route depends on tipo: tipo 1 goes
                                // to history, any other tipo stays in progress, where
                                // habilitaBotoesRefazerReenviar can offer a retry. Example:
                                // situacao -3 with tipo 2 lands in the in-progress grid.
                                if (lDadosBackup.tipo == 1)
                                    lBackupsGrids.backupsHistorico.Add(lDadosBackup);
                                else
                                    lBackupsGrids.backupsAndamento.Add(lDadosBackup);
                                break;
                        }
                    }

                    //Ordena a grids
                    lBackupsGrids.backupsHistorico.Sort(delegate(DadosBackup elemento1, DadosBackup elemento2)
                    {
                        // The arguments are swapped (elemento2 before elemento1), so history is
                        // ordered newest first.
                        return elemento2.dataHoraAgendada.CompareTo(elemento1.dataHoraAgendada);
                    });

                    // ReportProgress moves the lists to the form's ProgressChanged handler, so the
                    // grids are bound there rather than here.
                    iFormPrincipal.BackgroundWorker2.ReportProgress(1, lBackupsGrids);
                }
            }
            catch (Exception e)
            {
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Ocorreu um erro ao atualizar as grids dos Backups.", e);
            }
        }

        /// <summary>
        /// Keeps the snapshot even when the grids show nothing, then binds the three lists to their
        /// grids.
        /// </summary>
        public void atualizarGrids(ProgressChangedEventArgs e)
        {
            ListasBackups lupListaBackups = (ListasBackups)e.UserState;
            iBackupsGrids = lupListaBackups;

            // TabPage6 is disabled by habilitarAbasConexaoInternet when the connection is down,
            // and in that case the in-progress and upcoming grids show empty lists; history is
            // always shown.
            if (iFormPrincipal.TabPage6.Enabled)
            {
                atualizaGrid(iFormPrincipal.DataGridView2, iFormPrincipal.BindingSource3, lupListaBackups.backupsAndamento);
                atualizaGrid(iFormPrincipal.dataGridView1, iFormPrincipal.BindingSource8, lupListaBackups.backupsProximos);
            }
            else
            {
                atualizaGrid(iFormPrincipal.DataGridView2, iFormPrincipal.BindingSource3, new List<DadosBackup>());
                atualizaGrid(iFormPrincipal.dataGridView1, iFormPrincipal.BindingSource8, new List<DadosBackup>());
            }

            atualizaGrid(iFormPrincipal.DataGridView3, iFormPrincipal.BindingSource2, lupListaBackups.backupsHistorico);
        }

        /// <summary>
        /// Rebinds one grid to a fresh BindingList while keeping the user's scroll position when it
        /// is still valid.
        /// </summary>
        private void atualizaGrid(DataGridView aDgvAtualizar, BindingSource aBindingSourceVinculado, List<DadosBackup> aListaBackups)
        {
            // Read before rebinding, because replacing the data source resets scrolling.
            int liPrimeiraLinhaVisivel = aDgvAtualizar.FirstDisplayedScrollingRowIndex;

            aBindingSourceVinculado.DataSource = new BindingList<DadosBackup>(aListaBackups);

            int liRowCount = aDgvAtualizar.RowCount;
            try
            {
                // Restores the position only if the row still exists. Example: first visible row
                // 10 with 5 rows left, 10 > 4, so the grid stays at the top. Exceptions are logged
                // with the grid name.
                if (liPrimeiraLinhaVisivel > -1 && liRowCount > 0 && liPrimeiraLinhaVisivel <= (liRowCount - 1))
                    aDgvAtualizar.FirstDisplayedScrollingRowIndex = liPrimeiraLinhaVisivel;
            }
            catch (Exception e)
            {
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao atualizar a grid: " + aDgvAtualizar.Name, e);
            }
        }

        #endregion

        #region Métodos de botões de inicializacao e gravar
        /// <summary>
        /// Each worker starts only if it is not already running, so calling this again does not
        /// start a second run.
        /// </summary>
        private void inicializarBackgroundWorkers()
        {
            if (!iFormPrincipal.BackgroundWorker1.IsBusy)
                iFormPrincipal.BackgroundWorker1.RunWorkerAsync();

            if (!iFormPrincipal.BackgroundWorker2.IsBusy)
                iFormPrincipal.BackgroundWorker2.RunWorkerAsync();
        }

        /// <summary>
        /// Requests cancellation of both workers and waits for each in turn; the workers stop only
        /// if their work checks the cancellation request.
        /// </summary>
        private void finalizarBackgroundWorkers()
        {
            iFormPrincipal.BackgroundWorker1.CancelAsync();
            // IsBusy turns false only after the completion is processed on the UI thread, so
            // DoEvents keeps pumping messages while the loop polls every 100 ms.
            while (iFormPrincipal.BackgroundWorker1.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            iFormPrincipal.BackgroundWorker2.CancelAsync();
            while (iFormPrincipal.BackgroundWorker2.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Enables only when currently disabled and no tab change is in progress; abrirTela and the
        /// form call this to signal unsaved edits.
        /// </summary>
        public void habilitarBotaoGravar()
        {
            if (!iFormPrincipal.Button2.Enabled && !ibTrocandoTabPage)
                iFormPrincipal.Button2.Enabled = true;
        }
        /// <summary>
        /// gravar, inicializar and recarregarDados call this once the form matches the database.
        /// </summary>
        public void desabilitarBotaoGravar()
        {
            if (iFormPrincipal.Button2.Enabled)
                iFormPrincipal.Button2.Enabled = false;
        }
        #endregion

        #region Aba conexão internet

        /// <summary>
        /// Enables or disables every tab except the internet tab (TabPage4) to match the connection
        /// state.
        /// </summary>
        public void habilitarAbasConexaoInternet(bool abConexaoAtiva)
        {
            //Habilita ou desabilita as abas, diferente da aba conexão com a internet
            bool lbHabilitaTabPages = false;

            // Tabs change when the connection is active or when the agent is unconfigured; an
            // offline but configured agent keeps its tabs as they are, so it can still be managed.
            if (abConexaoAtiva || (!abConexaoAtiva && !isAgenteConfigurado()))
            {
                lbHabilitaTabPages = true;
            }

            // Example: abConexaoAtiva false with no linked station disables every tab except
            // TabPage4; abConexaoAtiva true enables them all.
            if (lbHabilitaTabPages)
            {
                foreach (TabPage lTabPage in iFormPrincipal.TabControl1.TabPages)
                {
                    if (lTabPage != iFormPrincipal.TabPage4)
                        lTabPage.Enabled = abConexaoAtiva;
                }
            }
        }
        #endregion

        #region Métodos de Agenda

        /// <summary>
        /// Loads the stored schedule into the Agenda tab; with no stored schedule a new DadosAgenda
        /// is used and the weekday box is left blank, which validarDadosAgenda then rejects until a
        /// day is chosen.
        /// </summary>
        private Retorno carregarDadosAgenda()
        {
            Retorno lRetorno = new Retorno(true);
            try
            {
                iDadosAgenda = iControleAplicacao.iControleBanco.getDadosAgenda();

                // Null means no schedule has been saved yet.
                if (iDadosAgenda == null)
                {
                    iDadosAgenda = new DadosAgenda();
                    iFormPrincipal.ComboBox1.Text = "";
                }
                else
                    iFormPrincipal.ComboBox1.SelectedIndex = iDadosAgenda.diaCompleto;

                // The pickers hold a full date, so today's date is added to each stored TimeSpan;
                // gravarDadosAgenda reads back only TimeOfDay, so the date part is ignored.
                iFormPrincipal.DateTimePicker2.Value = DateTime.Now.Date + iDadosAgenda.horaCompleto;
                iFormPrincipal.DateTimePicker5.Value = DateTime.Now.Date + iDadosAgenda.horaInicioModificacoes;
                iFormPrincipal.DateTimePicker1.Value = DateTime.Now.Date + iDadosAgenda.horaFimModificacoes;
                
                //Adicionar os dados na fonte de dados
                iFormPrincipal.BindingSource7.Clear();
                // After Clear, the bound agenda is the only item, so edits to bound controls go to
                // iDadosAgenda.
                iFormPrincipal.BindingSource7.Add(iDadosAgenda);
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao carregar os dados da aba Agenda.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Requires a weekday for the full backup, then pushes pending edits into iDadosAgenda
        /// before checking days, hours and the weekly count.
        /// </summary>
        private Retorno validarDadosAgenda()
        {
            Retorno lRetorno = new Retorno(true);

            // An empty ComboBox1 text means no weekday was chosen; the message focuses that box on
            // the Agenda tab.
            if (iFormPrincipal.ComboBox1.Text.Equals(""))
            {
                lRetorno.ibSucesso = false;
                lRetorno.isMensagemRetorno = "É necessário informar o dia da semana em que será realizado o backup completo.";
                lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1, iFormPrincipal.ComboBox1);
            }

            if (lRetorno.ibSucesso)
            {
                // EndEdit moves edits still held by the controls into iDadosAgenda, so the checks
                // below see the values on screen.
                iFormPrincipal.BindingSource7.EndEdit();

                lRetorno = validarBackupModificacoes();
            }

            // The weekly count limit is skipped for the unlimited case decided by
            // isQuantidadeBackupsIlimitada.
            if (lRetorno.ibSucesso && !isQuantidadeBackupsIlimitada())
            {
                lRetorno = validarQuantidadeBackups();
            }

            return lRetorno;
        }

        /// <summary>
        /// Copies the time of day from the three pickers into the agenda before saving it; the rest
        /// of iDadosAgenda is already filled through its binding.
        /// </summary>
        private Retorno gravarDadosAgenda()
        {
            Retorno lRetorno = new Retorno();

            try
            {
                // TimeOfDay drops the date that carregarDadosAgenda added. Example: a picker value
                // of today 22:30 stores 22:30:00.
                iDadosAgenda.horaCompleto = iFormPrincipal.DateTimePicker2.Value.TimeOfDay;
                iDadosAgenda.horaInicioModificacoes = iFormPrincipal.DateTimePicker5.Value.TimeOfDay;
                iDadosAgenda.horaFimModificacoes = iFormPrincipal.DateTimePicker1.Value.TimeOfDay;

                iControleAplicacao.iControleBanco.salvarDadosAgenda(iDadosAgenda);

                lRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao gravar os dados da aba Agenda.", e);
            }

            return lRetorno;
        }

        #region Agenda - Advertencias
        /// <summary>
        /// Warns when the full backup falls on a workday during working hours, and informs the user
        /// when this week's full backup already ran; only a No to the first dialog blocks saving.
        /// </summary>
        private Retorno validarAdvertenciasBackupCompleto()
        {
            Retorno lRetorno = new Retorno(true);

            //Advertência horário do backup completo
            if (iDadosAgenda.diaCompleto != 0 && iDadosAgenda.diaCompleto != 6 //Entre segunda e sexta
                && iDadosAgenda.horaCompleto >= new TimeSpan(8, 0, 0) && iDadosAgenda.horaCompleto <= new TimeSpan(18, 0, 0)) //entre o horario comercial
            {
                // Triggered when diaCompleto is neither 0 nor 6 and the time lies between 08:00
                // and 18:00 inclusive. Example: day 3 at 14:00 warns; day 6 at 14:00 or day 3 at
                // 18:01 does not; 18:00 exactly warns.
                DialogResult lResultado = MessageBox.Show(
                    "O backup completo foi configurado para ser realizado em um horário de expediente,o processo de backup causará uma perda de performance nos processos do sistema. Deseja continuar?",
                    "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (lResultado == DialogResult.No)
                {
                    lRetorno.ibSucesso = false;
                    lRetorno.ibOperacaoAbortada = true;
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1, iFormPrincipal.ComboBox1);
                }
            }

            //Advertência do backup semanal concluido
            if (lRetorno.ibSucesso)
            {
                try
                {
                    // A non-null result means a full backup of this week has already been done.
                    DadosBackup lDadosBackup = iControleAplicacao.iControleBanco.getBackupCompletoRealizadoNaSemana(DateTime.Today);

                    if (lDadosBackup != null)
                    {
                        // Defaults to the last day of the week, in case no day of the week runs a
                        // full backup.
                        DateTime ldDataPrimeiroDiaDaSemana = Utils.getDataPrimeiroDiaSemana(DateTime.Today);
                        DateTime ldDataUltimoDiaDaSemana = Utils.getDataUltimoDiaSemana(DateTime.Today);
                        DateTime ldDataProximoCompleto = ldDataUltimoDiaDaSemana;

                        // Looks for the first day of the week on which the agenda runs type 2,
                        // which the message calls the full backup, and uses that day plus
                        // horaCompleto.
                        foreach (DateTime ldDia in Utils.diasEntre(ldDataPrimeiroDiaDaSemana, ldDataUltimoDiaDaSemana))
                        {
                            if (iDadosAgenda.executaDia(ldDia.DayOfWeek, 2))
                            {
                                ldDataProximoCompleto = ldDia + iDadosAgenda.horaCompleto;
                                break;
                            }
                        }

                        // Seconds are zeroed so the comparison works at minute precision.
                        DateTime ldDataAtual = Utils.getDateTimeSegundosZerado(DateTime.Now);

                        // If the computed full-backup time is still ahead, the user is told the
                        // new setting applies from next week; this is only a notice and the result
                        // stays successful.
                        if (ldDataProximoCompleto > ldDataAtual)
                        {
                            MessageBox.Show(@"O backup completo desta semana já foi realizado. A configuração do backup completo somente será alterado para a próxima semana.",
                                "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                catch (Exception e)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Ocorreu um erro ao verificar a execução do backup completo na semana corrente.", e);
                }
            }

            return lRetorno;
        }
        #endregion

        #region Agenda - Quantidade de backups
        /// <summary>
        /// Requires at least one weekday for the modification backups and a start time strictly
        /// before the end time; equal times are rejected.
        /// </summary>
        private Retorno validarBackupModificacoes()
        {
            Retorno lRetorno = new Retorno();

            // qtdeDiasSelecionados counts the days ticked in the "Dias" group; zero focuses
            // CheckBox2.
            int liQuantidadeDiaModificacoes = iDadosAgenda.qtdeDiasSelecionados();

            lRetorno.ibSucesso = liQuantidadeDiaModificacoes > 0;

            if (!lRetorno.ibSucesso)
            {
                lRetorno.isMensagemRetorno = "É necessário que ao menos um dia seja selecionado no grupo \"Dias\".";
                lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1, iFormPrincipal.CheckBox2);
            }
            else
            {
                // Strict comparison: 08:00 to 08:00 fails and focuses DateTimePicker5.
                lRetorno.ibSucesso = iDadosAgenda.horaInicioModificacoes < iDadosAgenda.horaFimModificacoes;

                if (!lRetorno.ibSucesso)
                {
                    lRetorno.isMensagemRetorno = "O campo \"A partir da(s)\" deve possuir uma hora menor que o campo \"até às\".";
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1, iFormPrincipal.DateTimePicker5);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Checks the weekly limit of 28 backups twice: first for the configuration in theory, then
        /// for what already ran this week plus what is still scheduled until the end of the week.
        /// </summary>
        private Retorno validarQuantidadeBackups()
        {
            bool lbComplentoJanRealizado;
            List<DadosBackup> listaBackupsRealizados;
            DateTime ldDataAgora;
            Retorno lRetorno = new Retorno(true);

            int liQuantidadeDiasModificacoes = 0;

            int liQuantidadeHorasModificacoes = 0;
            int liQuantidadeSemanalAgendada = 1; //Completo sempre

            int liQuantidadeBackupPassado = 0;
            int liQuantidadeBackupAgendado = 0;

            // Seconds are zeroed so "now" matches the minute precision of scheduled times.
            ldDataAgora = Utils.getDateTimeSegundosZerado(DateTime.Now);
            liQuantidadeDiasModificacoes = iDadosAgenda.qtdeDiasSelecionados();

            // Counts the time slots Utils.horasEntre produces between start and end at the set
            // interval; only the count is used.
            foreach (TimeSpan lTime in Utils.horasEntre(iDadosAgenda.horaInicioModificacoes, iDadosAgenda.horaFimModificacoes, iDadosAgenda.intervaloModificacoes))
            {
                liQuantidadeHorasModificacoes++;
            }

            // Theoretical weekly total = 1 full backup + days × slots. Example: 5 days with 6
            // slots gives 1 + 30 = 31, above 28, so the save is refused.
            liQuantidadeSemanalAgendada += (liQuantidadeDiasModificacoes * liQuantidadeHorasModificacoes);

            // Focus goes to the Agenda tab without a particular control, since either the days or
            // the hours can be reduced.
            if (liQuantidadeSemanalAgendada > 28)
            {
                lRetorno.ibSucesso = false;
                lRetorno.isMensagemRetorno = "A configuração atual ultrapassa o limite de backups semanais de '28'. Configuração atual '" +
                                       liQuantidadeSemanalAgendada + "'.";
                lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1);
            }

            if (lRetorno.ibSucesso)
            {
                try
                {
                    // Backups already done from the start of the week until now; the last argument
                    // 0 is passed as it stands.
                    listaBackupsRealizados = iControleAplicacao.iControleBanco.getBackupsRealizadosEntre(Utils.getDataPrimeiroDiaSemana(ldDataAgora), ldDataAgora, 0);

                    lbComplentoJanRealizado = false;
                    liQuantidadeBackupPassado = listaBackupsRealizados.Count;

                    // A done backup with tipo 2 means the weekly full backup already ran, so
                    // future full runs are not counted again.
                    foreach (DadosBackup lDadosBackup in listaBackupsRealizados)
                    {
                        if (lDadosBackup.tipo == 2)
                        {
                            lbComplentoJanRealizado = true;
                            break;
                        }
                    }

                    // Future runs of type 1 from now to the end of the week, as computed by the
                    // agenda itself.
                    liQuantidadeBackupAgendado = iDadosAgenda.quantidadeExecucoesFuturas(
                        ldDataAgora, Utils.getDataUltimoDiaSemana(ldDataAgora), 1);

                    // Future type 2 runs are added only if none has been done yet this week.
                    if (!lbComplentoJanRealizado)
                        liQuantidadeBackupAgendado += iDadosAgenda.quantidadeExecucoesFuturas(
                        ldDataAgora, Utils.getDataUltimoDiaSemana(ldDataAgora), 2);

                    // Example: 10 done, among them a full one, plus 15 future type 1 runs gives
                    // 25, which passes; 20 done plus 10 future gives 30, which fails.
                    liQuantidadeSemanalAgendada = liQuantidadeBackupPassado + liQuantidadeBackupAgendado;

                    if (liQuantidadeSemanalAgendada > 28)
                    {
                        lRetorno.ibSucesso = false;
                        lRetorno.isMensagemRetorno = "A configuração anterior e atual ultrapassa o limite de backups semanais de '28'. Configuração atual '" +
                            liQuantidadeSemanalAgendada + "'.";
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage1);
                    }
                }
                catch (Exception e)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                        "Ocorreu um erro ao validar a quantidade de backups já realizados.", e);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// True only for one fixed client code combined with monitoring mode; any error, including
        /// a missing client record, gives false and is logged.
        /// </summary>
        private bool isQuantidadeBackupsIlimitada()
        {
            bool lbQuantidadeBackupsIlimitada = false;

            try
            {
                DadosCliente lDadosCliente = iControleAplicacao.iControleBanco.getDadosCliente();

                // Reads the client from the database; a null record throws here and ends in the
                // catch, so the limit stays enforced.
                lbQuantidadeBackupsIlimitada = lDadosCliente.codigoCliente == 2998
                                               && DadosAplicacao.isModoMonitoria();
            }
            catch (Exception e)
            {
                // Failure falls back to the limited case, so validarQuantidadeBackups still runs.
                lbQuantidadeBackupsIlimitada = false;
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao verificar configuração de quantidade de backups ilimitada", e);
            }

            return lbQuantidadeBackupsIlimitada;
        }
        #endregion

        #endregion

        #region Métodos Configurações

        /// <summary>
        /// Retorna se um drive é mapeado
        /// </summary>
        /// <param name="path">o caminho</param>
        /// <returns>Retorna true se o drive é mapeado</returns>
        public static bool IsSubstedPath(string path)
        {
            // Creating a 250 character array to save the return value
            StringBuilder lsSb = new StringBuilder(250);
            // lsRoot becomes the drive name without backslashes, for example "D:" for "D:\Backup".
            string lsRoot = null;

            try
            {
                // An invalid path makes GetPathRoot throw ArgumentException, which counts as not
                // substituted.
                lsRoot = Path.GetPathRoot(path).Replace("\\", "");
            }
            catch (ArgumentException)
            {
                return false;
            }

            // QueryDosDevice fills the buffer with the device target of the drive name; its return
            // value is not checked, so on failure the buffer stays empty and the method returns
            // false.
            QueryDosDevice(lsRoot, lsSb, 250);
            // A drive made with subst reports a target starting with \??\, for example
            // \??\C:\Dados, while an ordinary disk reports a \Device\ path.
            if (lsSb.ToString().StartsWith(@"\??\"))
                return true;

            return false;
        }

        /// <summary>
        /// Windows shell function that reports UNC paths and drive letters mapped to network shares
        /// as network paths; validarDadosCaminhos uses it to reject such temporary folders.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shlwapi.dll")]
        public static extern bool PathIsNetworkPath(string pszPath);

        // Gets the full path based on the drive name given

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        static extern UInt32 QueryDosDevice(string lpDeviceName,
                                            StringBuilder lpTargetPath,
                                            int ucchMax);

        /// <summary>
        /// Loads the Configurações tab; the stored network password is decrypted with Senha, so
        /// while the form is open iDadosConfiguracoes holds it in clear text and the bound field
        /// shows it.
        /// </summary>
        private Retorno carregarDadosConfiguracoes()
        {
            Retorno lRetorno = new Retorno(true);
            try
            {
                iDadosConfiguracoes = iControleAplicacao.iControleBanco.getDadosConfiguracoes();

                if (iDadosConfiguracoes == null)
                    iDadosConfiguracoes = new DadosConfiguracoes();

                // tipoCaminhoCopiaLocal selects the combo entry directly: 0 is a local folder, 1 a
                // network folder.
                iFormPrincipal.ComboBox2.SelectedIndex = iDadosConfiguracoes.tipoCaminhoCopiaLocal;

                // Only a non-empty password is decrypted; an empty one stays empty.
                if (!string.IsNullOrEmpty(iDadosConfiguracoes.senhaUsuarioCaminhoRede))
                {
                    Senha lSenha = new Senha();
                    iDadosConfiguracoes.senhaUsuarioCaminhoRede = lSenha.Descriptografa(iDadosConfiguracoes.senhaUsuarioCaminhoRede);
                }

                // The settings object becomes the only item of BindingSource1, so edits to bound
                // controls go to iDadosConfiguracoes.
                iFormPrincipal.BindingSource1.Clear();
                iFormPrincipal.BindingSource1.Add(iDadosConfiguracoes);
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao carregar os dados da aba Configurações.", e);
            }

            return lRetorno;
        }
        /// <summary>
        /// Pushes pending edits first, then checks options, paths, the network user and free disk
        /// space, stopping at the first failure.
        /// </summary>
        private Retorno validarDadosConfiguracoes()
        {
            // EndEdit moves edits still held by the controls into iDadosConfiguracoes before the
            // checks read it.
            iFormPrincipal.BindingSource1.EndEdit();

            Retorno lRetorno = validarDadosOpcoes();

            if (lRetorno.ibSucesso)
                lRetorno = validarDadosCaminhos();

            if (lRetorno.ibSucesso)
                lRetorno = validarUsuarioRede();

            if (lRetorno.ibSucesso)
                lRetorno = validarEspacoLivre();

            return lRetorno;
        }

        /// <summary>
        /// Encrypts the password only for the database write and decrypts it right after, so the
        /// in-memory object stays in clear text as carregarDadosConfiguracoes left it.
        /// </summary>
        private Retorno gravarDadosConfiguracoes()
        {
            Retorno lRetorno = new Retorno();
            Senha lSenha = new Senha();

            try
            {
                // An empty password is stored as it is.
                if (!string.IsNullOrEmpty(iDadosConfiguracoes.senhaUsuarioCaminhoRede))
                {
                    iDadosConfiguracoes.senhaUsuarioCaminhoRede = lSenha.Criptografa(iDadosConfiguracoes.senhaUsuarioCaminhoRede);
                }

                iControleAplicacao.iControleBanco.salvarDadosConfiguracoes(iDadosConfiguracoes);

                // Decrypting back matters because validarDadosCaminhos compares Criptografa of the
                // in-memory value with the stored one; a value encrypted twice would never match.
                if (!string.IsNullOrEmpty(iDadosConfiguracoes.senhaUsuarioCaminhoRede))
                {
                    iDadosConfiguracoes.senhaUsuarioCaminhoRede = lSenha.Descriptografa(iDadosConfiguracoes.senhaUsuarioCaminhoRede);
                }

                lRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao gravar os dados da aba Configurações.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Checks the optional memory limit for the database check and the optional upload speed
        /// limit; each applies only when its flag is 1.
        /// </summary>
        private Retorno validarDadosOpcoes()
        {
            Retorno lRetorno = new Retorno(true);

            // Both limits are integers turned into strings, so the string checks below work on
            // their decimal text.
            int liVelocidadeMaximaEnvio = iDadosConfiguracoes.velocidadeMaximaEnvio;
            string lsVelocidadeMaximaEnvio = liVelocidadeMaximaEnvio.ToString();
            string lsMemoriaMaximaValidacao = iDadosConfiguracoes.memoriaMaximaValidacao.ToString();

            if (lsVelocidadeMaximaEnvio == null)
                lsVelocidadeMaximaEnvio = "";
            if (lsMemoriaMaximaValidacao == null)
                lsMemoriaMaximaValidacao = "";

            // Memory limit: the value must parse as an unsigned number and reach
            // MEMORIA_MINIMA_VALIDACAO megabytes.
            if (iDadosConfiguracoes.limitarMemoriaValidacao == 1)
            {
                if (!string.IsNullOrEmpty(lsMemoriaMaximaValidacao))
                {
                    uint liMemoriaMaximaValidacao;
                    // A negative value such as -1 gives "-1", which fails UInt32.TryParse and
                    // yields the "must inform" message.
                    if (UInt32.TryParse(lsMemoriaMaximaValidacao, out liMemoriaMaximaValidacao))
                    {
                        // Below the minimum, the message names the minimum and focuses TextBox6.
                        if (liMemoriaMaximaValidacao < DadosConfiguracoes.MEMORIA_MINIMA_VALIDACAO)
                        {
                            lRetorno = new Retorno(false, "A quantidade de memória para realizar a validação do banco de dados não pode ser inferior a " +
                                                           DadosConfiguracoes.MEMORIA_MINIMA_VALIDACAO + " megabytes.");
                            lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox6);
                        }
                    }
                    else
                    {
                        lRetorno = new Retorno(false, "É necessário informar a quantidade de memória máxima para a validação.");
                    }
                }
                else
                {
                    lRetorno = new Retorno(false, "É necessário informar a quantidade de memória máxima para a validação.");
                }
            }

            // The speed check runs only if the memory check passed and the speed limit is switched
            // on.
            if (lRetorno.ibSucesso && iDadosConfiguracoes.limitarVelocidadeEnvio == 1)
            {
                // A speed of 0 gives the text "0" and is refused, focusing TextBox8.
                if (lsVelocidadeMaximaEnvio.Equals("") || lsVelocidadeMaximaEnvio.Equals("0"))
                {
                    lRetorno = new Retorno(false, "É necessário informar a velocidade de upload a ser limitada.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox8);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Checks the temporary folder and the local copy folder in a fixed order, cleans both
        /// paths and compares them; each check runs only if the ones before it passed.
        /// </summary>
        private Retorno validarDadosCaminhos()
        {
            string caminhoDriver;
            DadosConfiguracoes lDadosConfiguracoes;
            Retorno lRetorno = new Retorno(true);

            // Temporary folder rules: not empty, existing, starting with a drive letter and ':',
            // not on the network, not a subst drive, without '[', ']' or ';', and writable.
            if (iDadosConfiguracoes.definirCaminhoTemporario == 1)
            {
                if (string.IsNullOrEmpty(iDadosConfiguracoes.caminhoTemporario))
                {
                    lRetorno = new Retorno(false, "É necessário informar o caminho da pasta temporária em que o backup será realizado.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.Button3);
                }

                if (lRetorno.ibSucesso && !Directory.Exists(iDadosConfiguracoes.caminhoTemporario))
                {
                    lRetorno = new Retorno(false, "O caminho da pasta temporária informado não existe.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                }

                if (lRetorno.ibSucesso)
                {
                    // The first two characters hold the drive prefix; Directory.Exists has already
                    // passed above.
                    caminhoDriver = iDadosConfiguracoes.caminhoTemporario.Substring(0, 2);

                    // Example: "D:\Temp" passes; "\\srv\temp" fails here because '\' is not a
                    // letter.
                    if (!char.IsLetter(caminhoDriver[0]) || !(caminhoDriver[1].Equals(':')))
                    {
                        lRetorno = new Retorno(false, "O caminho da pasta temporária deve ser um caminho local do computador.");
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                    }
                }
                // A letter mapped to a network share passes the prefix test, so PathIsNetworkPath
                // is checked as well.
                if (lRetorno.ibSucesso && PathIsNetworkPath(iDadosConfiguracoes.caminhoTemporario))
                {
                    lRetorno = new Retorno(false, "O caminho da pasta temporária não pode ser de rede.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                }
                // A subst drive also looks like a local letter, so IsSubstedPath catches it.
                if (lRetorno.ibSucesso && IsSubstedPath(iDadosConfiguracoes.caminhoTemporario))
                {
                    lRetorno = new Retorno(false, "O caminho da pasta temporária não pode ser uma unidade mapeada.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                }

                if (lRetorno.ibSucesso)
                {
                    // Paths containing '[', ']' or ';' are refused and focus TextBox1.
                    if (iDadosConfiguracoes.caminhoTemporario.Contains("[") || iDadosConfiguracoes.caminhoTemporario.Contains("]")
                        || iDadosConfiguracoes.caminhoTemporario.Contains(";"))
                    {
                        lRetorno = new Retorno(false, "O caminho da pasta temporária não pode conter os caracteres '[', ']' e/ou ';'.");
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1,
                            iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                    }
                }

                if (lRetorno.ibSucesso)
                {
                    // Writes a throw-away file to prove write access; the focus target is set
                    // either way, but it matters only on failure.
                    lRetorno = verificaPermissaoEscrita(iDadosConfiguracoes.caminhoTemporario);
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
                }

                // The trailing separator is removed and the cleaned path is written back to
                // TextBox1, so the screen shows what will be saved.
                if (lRetorno.ibSucesso)
                {
                    //Remove barra final, caso o usuário tenha informado.
                    iDadosConfiguracoes.caminhoTemporario = Utils.removeBarraFinal(iDadosConfiguracoes.caminhoTemporario);
                    //Coloca o caminho novo em tela
                    iFormPrincipal.TextBox1.Text = iDadosConfiguracoes.caminhoTemporario;
                }
            }

            // Local copy rules apply only when salvarCopiaLocal is 1.
            if (lRetorno.ibSucesso && iDadosConfiguracoes.salvarCopiaLocal == 1)
            {
                if (string.IsNullOrEmpty(iDadosConfiguracoes.caminhoCopiaLocal))
                {
                    lRetorno = new Retorno(false, "É necessário informar o caminho para salvar a cópia local do backup.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.Button4);
                }

                if (lRetorno.ibSucesso && !Directory.Exists(iDadosConfiguracoes.caminhoCopiaLocal))
                {
                    lRetorno = new Retorno(false, "O caminho para salvar a cópia local informado não existe.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox9);
                }

                if (lRetorno.ibSucesso)
                {
                    // The first two characters decide whether the path matches the chosen type.
                    caminhoDriver = iDadosConfiguracoes.caminhoCopiaLocal.Substring(0, 2);

                    // Type 0 needs a drive prefix such as "E:"; any other type needs "\\".
                    // Example: "\\srv\bkp" passes as a network folder, while "Z:\bkp" fails as one
                    // even if Z is a mapped share.
                    if (iDadosConfiguracoes.tipoCaminhoCopiaLocal == 0) //Pasta do computador
                    {
                        if (!(char.IsLetter(caminhoDriver[0]) && caminhoDriver[1].Equals(':'))) //Inicia com uma letra seguida de ':'
                        {
                            lRetorno = new Retorno(false, "Para o tipo do caminho 'Pasta local do computador' o caminho informado deve iniciar com uma letra seguido de ':'.");
                            lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox9);
                        }
                    }
                    else if (!caminhoDriver.Equals(@"\\")) //Pasta da rede
                    {
                        lRetorno = new Retorno(false, "Para o tipo do caminho 'Pasta da rede' o caminho informado deve iniciar com duas barras (\\).");
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox9);
                    }
                }

                if (lRetorno.ibSucesso)
                {
                    lRetorno = verificaPermissaoEscrita(iDadosConfiguracoes.caminhoCopiaLocal);
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox9);
                }

                // While the service runs, the path type, network user and password cannot change,
                // because the service logon is set from them; a failed read of the stored settings
                // is only logged and the check is skipped.
                if (lRetorno.ibSucesso)
                {
                    try
                    {
                        lDadosConfiguracoes = iControleAplicacao.iControleBanco.getDadosConfiguracoes();

                        // When the service is stopped, no comparison is made and any change is
                        // allowed.
                        if (iControleProcessoBackup.IsExecutando())
                        {
                            if (iDadosConfiguracoes.tipoCaminhoCopiaLocal != lDadosConfiguracoes.tipoCaminhoCopiaLocal)
                            {
                                lRetorno = new Retorno(false, "Para alterar o tipo do caminho para salvar a cópia local do backup é necessário estar com o serviço parado.");
                            }
                            if (lRetorno.ibSucesso && Utils.compararString(iDadosConfiguracoes.nomeUsuarioCaminhoRede, lDadosConfiguracoes.nomeUsuarioCaminhoRede) != 0)
                            {
                                lRetorno = new Retorno(false, "Para alterar o nome do usuário para salvar a cópia local do backup na rede é necessário estar com o serviço parado.");
                            }
                            if (lRetorno.ibSucesso)
                            {
                                // Compares the encrypted form of the clear in-memory password with
                                // the encrypted value stored in the database.
                                Senha lSenha = new Senha();
                                if (Utils.compararString(lSenha.Criptografa(iDadosConfiguracoes.senhaUsuarioCaminhoRede), lDadosConfiguracoes.senhaUsuarioCaminhoRede) != 0)
                                {
                                    lRetorno = new Retorno(false, "Para alterar a senha do usuário para salvar a cópia local do backup na rede é necessário estar com o serviço parado.");
                                }
                            }

                            // Every refusal in this block sends the user to Button7 on TabPage5.
                            if (!lRetorno.ibSucesso)
                            {
                                lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage5, iFormPrincipal.Button7);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is logged but lRetorno is not changed, so validation goes on
                        // as if nothing had changed.
                        ControleLog.inserirLogBanco(iControleAplicacao.iConexao,
                            "Ocorreu um erro ao obter os dados da aba Configurações para comparar os tipos de caminho.", e);
                    }
                }

                if (lRetorno.ibSucesso)
                {
                    //Remove barra final, caso o usuário tenha informado.
                    iDadosConfiguracoes.caminhoCopiaLocal = Utils.removeBarraFinal(iDadosConfiguracoes.caminhoCopiaLocal);
                    //Coloca o caminho novo em tela
                    iFormPrincipal.TextBox9.Text = iDadosConfiguracoes.caminhoCopiaLocal;
                }
            }

            // When both folders are used they must differ, as judged by Utils.compararString;
            // focus goes to Button3.
            if (lRetorno.ibSucesso && iDadosConfiguracoes.definirCaminhoTemporario == 1 && iDadosConfiguracoes.salvarCopiaLocal == 1)
            {
                if (Utils.compararString(iDadosConfiguracoes.caminhoTemporario, iDadosConfiguracoes.caminhoCopiaLocal) == 0)
                {
                    lRetorno = new Retorno(false, "O caminho informado para a pasta temporária em que será realizado o backup deve ser diferente do caminho  para salvar a copia local.");
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.Button3);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// For a network copy both user name and password are required, and the name may contain at
        /// most one backslash, not at either end, and no '/'.
        /// </summary>
        private Retorno validarUsuarioRede()
        {
            Retorno lRetorno = new Retorno(true);

            // Applies only to a network copy (salvarCopiaLocal 1 and tipoCaminhoCopiaLocal 1).
            if (iDadosConfiguracoes.salvarCopiaLocal == 1 && iDadosConfiguracoes.tipoCaminhoCopiaLocal == 1)
            {
                if (string.IsNullOrEmpty(iDadosConfiguracoes.nomeUsuarioCaminhoRede))
                    lRetorno = new Retorno(false, "Para o tipo do caminho 'Pasta da rede' é necessário informar o nome do usuário.");

                if (lRetorno.ibSucesso && string.IsNullOrEmpty(iDadosConfiguracoes.senhaUsuarioCaminhoRede))
                    lRetorno = new Retorno(false, "Para o tipo do caminho 'Pasta da rede' é necessário informar a senha do usuário.");

                if (lRetorno.ibSucesso)
                {
                    // Equal first and last positions mean zero or one backslash.
                    int liFirstBarPosition = iDadosConfiguracoes.nomeUsuarioCaminhoRede.IndexOf("\\");
                    int liLastBarPosition = iDadosConfiguracoes.nomeUsuarioCaminhoRede.LastIndexOf("\\");

                    if (liLastBarPosition != liFirstBarPosition || liFirstBarPosition == 0 || liFirstBarPosition == iDadosConfiguracoes.nomeUsuarioCaminhoRede.Length - 1
                        || iDadosConfiguracoes.nomeUsuarioCaminhoRede.Contains("/"))
                        lRetorno = new Retorno(false, "Formato do nome do usuário de rede inválido.");
                }
            }

            return lRetorno;
        }

        private Retorno validarEspacoLivre()
        {
            /**
             * Perda em torno de 30% no tamanho de arquivo ao converter para txt
             * 30% de perda + sobra de 10% do arquivo gerado do backup
             * (tamanhoBaseSQL * 1.3) * 1.1
             **/
            long tamanhoEmBytes;
            double tamanhoGB, freeGB;
            Retorno lRetorno = new Retorno();

            // Total database size in bytes as reported by the connection.
            tamanhoEmBytes = iControleAplicacao.iConexao.getTamanhoTotal();

            // Only the 1.3 factor is applied to the size.
            tamanhoEmBytes = (long)(tamanhoEmBytes * 1.3);

            // Bytes to GB with two decimals. Example: 10,737,418,240 bytes × 1.3 = 13,958,643,712
            // bytes, which gives 13.0 GB.
            tamanhoGB = Math.Round(tamanhoEmBytes / (1024.0 * 1024.0 * 1024.0), 2);

            // Free space is measured on the temporary folder's drive when one is defined,
            // otherwise on the drive of the system temporary folder.
            if (iDadosConfiguracoes.definirCaminhoTemporario == 1)
                freeGB = getEspacoDisponivelGB(iDadosConfiguracoes.caminhoTemporario);
            else
                freeGB = getEspacoDisponivelGB(Path.GetTempPath());

            // Free space must be strictly larger; equal values fail, and an unknown drive reports
            // 0 GB and fails too.
            if (tamanhoGB < freeGB)
            {
                lRetorno.ibSucesso = true;
            }
            else
            {
                if (iDadosConfiguracoes.definirCaminhoTemporario == 1)
                {
                    lRetorno.isMensagemRetorno = "A unidade em que o backup será realizado temporariamente não possui espaço livre suficiente. "
                                                    + "Espaço necessário: " + tamanhoGB + "GB. Espaço livre: " + freeGB + "GB";
                }
                else
                {
                    lRetorno.isMensagemRetorno = "A unidade em que o backup será realizado temporariamente não possui espaço livre suficiente, caso necessário " +
                                                 "utilize a opção \"Definir a pasta temporária em que o backup será realizado\" para selecionar uma outra unidade. "
                                                    + "Espaço necessário:" + tamanhoGB + "GB. Espaço livre: " + freeGB + "GB";
                }

                lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage2, iFormPrincipal.TextBox1);
            }

            return lRetorno;
        }

        /// <summary>
        /// The network user and password fields (TextBox7, MaskedTextBox1) are enabled only when
        /// ComboBox2 is enabled and set to index 1, the network folder type.
        /// </summary>
        public void verificaTipoCaminhoLocal()
        {
            bool lbHabilitar;

            lbHabilitar = iFormPrincipal.ComboBox2.Enabled && iFormPrincipal.ComboBox2.SelectedIndex == 1;

            iFormPrincipal.TextBox7.Enabled = lbHabilitar;
            iFormPrincipal.MaskedTextBox1.Enabled = lbHabilitar;
        }

        /// <summary>
        /// Proves write access by creating a file with a random name that Windows deletes when the
        /// handle closes; any exception fails the check with a message and nothing is logged.
        /// </summary>
        private Retorno verificaPermissaoEscrita(string asCaminho)
        {
            Retorno lRetorno = new Retorno();

            // A buffer of 1 byte is enough because nothing is written; creating the file is the
            // test.
            try
            {
                //Grava uma arquivo deleta no fechamento, caso não tenha permissão de escrita dispara uma exception 
                using (File.Create(Path.Combine(asCaminho, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                lRetorno.ibSucesso = true;
            }
            catch
            {
                // The result is not marked successful here; callers set the focus target
                // themselves.
                lRetorno.isMensagemRetorno = "Você não tem permissão para escrever no diretório '" + asCaminho + "'";
            }

            return lRetorno;
        }

        /// <summary>
        /// Finds the free space of the drive that holds asCaminho; a root that matches no ready
        /// drive gives 0.
        /// </summary>
        private double getEspacoDisponivelGB(string asCaminho)
        {
            long espacoDisponivel = 0;
            double livreGb;

            // For "D:\Temp" the root is "D:\", the same form as DriveInfo.Name; a UNC root such as
            // "\\srv\share" matches no local drive name.
            string lsDrive = Path.GetPathRoot(asCaminho);

            // Drives that are not ready, such as an empty card reader, are skipped before the name
            // comparison.
            foreach (DriveInfo dr in DriveInfo.GetDrives())
            {
                if (dr.IsReady && Utils.compararString(dr.Name, lsDrive) == 0)
                {
                    espacoDisponivel = dr.TotalFreeSpace;
                    break;
                }
            }
            // Same byte-to-GB rounding as in validarEspacoLivre, so both numbers in the message
            // use the same unit.
            livreGb = Math.Round(espacoDisponivel / (1024.0 * 1024.0 * 1024.0), 2);

            return livreGb;
        }
        #endregion

        #region Métodos Notificações
        /// <summary>
        /// Loads the notification settings, or a new empty object when none are stored, and makes
        /// it the only item of BindingSource6.
        /// </summary>
        private Retorno carregarDadosNotificacoes()
        {
            Retorno lRetorno = new Retorno(true);
            try
            {
                iDadosConfiguracaoNotificacoes = iControleAplicacao.iControleBanco.getDadosConfiguracaoNotificacoes();

                // Null means nothing saved yet; the new object's defaults are what the form shows.
                if (iDadosConfiguracaoNotificacoes == null)
                    iDadosConfiguracaoNotificacoes = new DadosConfiguracaoNotificacoes();

                iFormPrincipal.BindingSource6.Clear();
                iFormPrincipal.BindingSource6.Add(iDadosConfiguracaoNotificacoes);
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao carregar os dados da aba Notificações.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// When any e-mail notification is switched on, requires destination addresses and checks
        /// that each destination or copy address has an '@' that is not the last character.
        /// </summary>
        private Retorno validarDadosNotificacoes()
        {
            Retorno lRetorno = new Retorno();
            int liPosicao;
            string lsEmailsDestino, lsEmailsCopia, lsEmailsInvalidos;

            List<string> lListaEmails = new List<string>();
            string[] lsCaracteresSplit = new string[] { ";" };

            // EndEdit moves edits still held by the controls into iDadosConfiguracaoNotificacoes
            // before the checks read it.
            iFormPrincipal.BindingSource6.EndEdit();

            // With all three notification boxes unchecked, nothing is checked and the result is
            // success.
            if (verificarCamposEmailsHabilitados())
            {
                lsEmailsDestino = iDadosConfiguracaoNotificacoes.emailsDestino;
                if (!string.IsNullOrEmpty(lsEmailsDestino))
                {
                    lRetorno.ibSucesso = true;
                    // Addresses are split on ';' with empty entries removed, so "a@x;;b@y;" gives
                    // two addresses.
                    lListaEmails.AddRange(lsEmailsDestino.Split(lsCaracteresSplit, StringSplitOptions.RemoveEmptyEntries));

                    lsEmailsCopia = iDadosConfiguracaoNotificacoes.emailsCopia;
                    if (!string.IsNullOrEmpty(lsEmailsCopia))
                    {
                        lListaEmails.AddRange(lsEmailsCopia.Split(lsCaracteresSplit, StringSplitOptions.RemoveEmptyEntries));
                    }

                    lsEmailsInvalidos = "";

                    foreach (string lsEmail in lListaEmails)
                    {
                        liPosicao = lsEmail.IndexOf("@");
                        if (liPosicao == -1 || liPosicao == lsEmail.Length - 1) //Verifica se possui o caracter '@'
                        {
                            if (string.IsNullOrEmpty(lsEmailsInvalidos))
                                lsEmailsInvalidos = "'" + lsEmail + "'";
                            else
                                lsEmailsInvalidos += ", '" + lsEmail + "'";
                        }
                    }

                    // Invalid addresses fail without a focus target.
                    if (!string.IsNullOrEmpty(lsEmailsInvalidos))
                    {
                        lRetorno.ibSucesso = false;
                        // A comma in the collected list means more than one invalid address, which
                        // picks the plural message: "Os emails 'x', 'y@' não são válidos."
                        if (lsEmailsInvalidos.Contains(","))
                            lRetorno.isMensagemRetorno = "Os emails " + lsEmailsInvalidos + " não são válidos.";
                        else
                            lRetorno.isMensagemRetorno = "O email " + lsEmailsInvalidos + " não é válido.";
                    }
                }
                else
                {
                    // A missing destination list focuses TextBox14 on TabPage3.
                    lRetorno.isMensagemRetorno = "É necessário informar um endereço de e-mail para receber as notificações.";
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage3, iFormPrincipal.TextBox14);
                }
            }
            else
            {
                lRetorno.ibSucesso = true;
            }

            return lRetorno;
        }

        private Retorno gravarDadosNotificacoes()
        {
            Retorno lRetorno = new Retorno();

            try
            {
                iControleAplicacao.iControleBanco.salvarDadosConfiguracaoNotificacoes(iDadosConfiguracaoNotificacoes);

                lRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao gravar os dados da aba Notificações.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// The three checkboxes are the notification options that send e-mail;
        /// habilitarComponentesEmails and validarDadosNotificacoes both depend on this test.
        /// </summary>
        private bool verificarCamposEmailsHabilitados()
        {
            bool lbHabilitado = iFormPrincipal.CheckBox14.Checked ||
                                iFormPrincipal.CheckBox13.Checked    ||
                                iFormPrincipal.CheckBox12.Checked;
            return lbHabilitado;

        }

        /// <summary>
        /// The e-mail text boxes and their two buttons follow the checkboxes, so addresses can be
        /// edited only while some notification is on.
        /// </summary>
        public void habilitarComponentesEmails()
        {
            bool lbHabilitar = verificarCamposEmailsHabilitados();

            iFormPrincipal.TextBox14.Enabled = lbHabilitar;
            iFormPrincipal.TextBox15.Enabled = lbHabilitar;

            iFormPrincipal.Button10.Enabled = lbHabilitar;
            iFormPrincipal.Button9.Enabled = lbHabilitar;
        }

        /// <summary>
        /// Opens the Outlook address picker and returns the chosen addresses joined by ';' in
        /// isMensagemRetorno; NoInlining keeps the Outlook interop calls inside this method when
        /// the JIT compiles it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Retorno getListaContatos()
        {
            Retorno lRetorno = new Retorno(true);

            string listaEmails = "";
            // Starts or attaches to Outlook through COM; a mail item and its inspector are created
            // before the dialog is requested.
            Microsoft.Office.Interop.Outlook.Application otlApp = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            Microsoft.Office.Interop.Outlook.MailItem eMail = (Microsoft.Office.Interop.Outlook.MailItem)otlApp.CreateItem(OlItemType.olMailItem);
            Microsoft.Office.Interop.Outlook.Inspector insp = eMail.GetInspector;

            // The dialog comes from the Outlook session of the same application object.
            Microsoft.Office.Interop.Outlook.SelectNamesDialog dialogo = otlApp.Session.GetSelectNamesDialog();

            // If the user cancels, the result stays successful with no address list.
            if (dialogo.Display())
            {
                // Outlook collections start at 1, so each recipient is read at i + 1.
                for (int i = 0; i < dialogo.Recipients.Count; i++)
                {
                    // Each recipient must resolve; the first one that does not ends the loop with
                    // an error and drops the addresses collected so far.
                    if (dialogo.Recipients[i + 1].Resolve())
                    {
                        string puidAd = @"http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
                        // The address is read from a MAPI property through the recipient's
                        // PropertyAccessor rather than from its display name.
                        Microsoft.Office.Interop.Outlook.PropertyAccessor pa = dialogo.Recipients[i + 1].PropertyAccessor;

                        string email = pa.GetProperty(puidAd).ToString();
                        // Every address is followed by ';', so two recipients give "a@x;b@y;", the
                        // same separator validarDadosNotificacoes splits on.
                        listaEmails += email + ";";
                    }
                    else
                    {
                        // Stops at the first unresolved recipient.
                        lRetorno.ibSucesso = false;
                        lRetorno.isMensagemRetorno = "Ocorreu um erro ao buscar o contato.";
                        break;
                    }

                    // The message is rewritten after each recipient, so it always holds the full
                    // list so far.
                    if (lRetorno.ibSucesso)
                        lRetorno.isMensagemRetorno = listaEmails;
                }
            }

            return lRetorno;
        }
        #endregion

        #region Métodos Conexão com a internet

        /// <summary>
        /// Loads the internet settings, binds them to the internet tab and gives the same object to
        /// funcoesWeb, so later web calls use the settings on screen; unlike the other tabs, no
        /// default object is created when the database returns none.
        /// </summary>
        private Retorno carregarDadosInternet()
        {
            Retorno lRetorno = new Retorno(true);

            try
            {
                iDadosInternet = iControleAplicacao.iControleBanco.getDadosInternet();

                iFormPrincipal.BindingSource5.Clear();
                iFormPrincipal.BindingSource5.Add(iDadosInternet);

                // Sharing one instance means edits on the internet tab reach funcoesWeb without a
                // reload.
                funcoesWeb.Internet = iDadosInternet;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao carregar os dados da aba Conexão internet.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Runs the live connection test; on failure a configured agent may still save after
        /// confirming, while an unconfigured one is always sent back to the internet tab.
        /// </summary>
        private Retorno validarDadosInternet()
        {
            //Se estiver sem conexão com internet e estiver com a conexão caida, ao apertar ok irá gravar a tela
            Retorno lRetorno = new Retorno(true);

            // The test marks ibConexaoInternetAtiva as a side effect.
            lRetorno = enviarRequisicaoTeste();

            if (!lRetorno.ibSucesso)
            {
                // A configured agent already has a working setup, so the user may keep the
                // settings while offline.
                if (isAgenteConfigurado())
                {
                    DialogResult lResultado = MessageBox.Show(@"Não foi possível testar a sua conexão com a Internet. Deseja gravar as configurações mesmo assim?",
                        "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (lResultado == DialogResult.Yes)
                    {
                        lRetorno.ibSucesso = true;
                    }
                    else
                    {
                        lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage4);
                    }
                }
                else
                {
                    // Without a configured agent saving cannot go on offline, because the licence
                    // check needs the connection.
                    lRetorno.iFocoTela = new FocusTarget(iFormPrincipal.TabControl1, iFormPrincipal.TabPage4);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Saves the internet settings; the object is the one bound to the tab and shared with
        /// funcoesWeb.
        /// </summary>
        private Retorno gravarDadosInternet()
        {
            Retorno lRetorno = new Retorno(true);

            try
            {
                iControleAplicacao.iControleBanco.salvarDadosInternet(iDadosInternet);
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao gravar os dados da aba Conexão internet.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Tests the connection, stores the internet settings, then repeats the licence check; on
        /// success the message is replaced with a confirmation.
        /// </summary>
        public Retorno testarConexao()
        {
            Retorno lRetorno;
            try
            {
                // The same test that validarDadosInternet uses.
                lRetorno = enviarRequisicaoTeste();

                if (lRetorno.ibSucesso)
                {
                    //Grava os dados de internet para que a prox verificacao de login prossiga normalmente.
                    iControleAplicacao.iControleBanco.salvarDadosInternet(iDadosInternet);
                }

                if (lRetorno.ibSucesso)
                {
                    // The licence check runs after the settings are stored, so it uses the
                    // settings just tested.
                    lRetorno = verificarLiberacao();
                }

                // On success the message, which held the JSON returned by the licence check, is
                // replaced with the confirmation text.
                if (lRetorno.ibSucesso)
                {
                    lRetorno.isMensagemRetorno = "Conexão testada com sucesso.";
                }
                else if (lRetorno.iiCodigoAdicional == -2)
                {
                    // A -2 result from verificarLiberacao means no network, so the connection flag
                    // is cleared.
                    iControleAplicacao.ibConexaoInternetAtiva = false;
                }
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao testar a conexão com a internet.", e);
            }

            return lRetorno;
        }
        /// <summary>
        /// Starts from a failure result that lists the addresses the agent needs, then marks
        /// success and the active connection only when both the backup server and the S3 test
        /// respond.
        /// </summary>
        private Retorno enviarRequisicaoTeste()
        {
            // The message is prepared up front so every failure path returns it; it lists the
            // server URL from funcoesWeb and the S3 wildcard domain.
            Retorno lRetorno = new Retorno(false,
                "Não foi possível testar a sua conexão com sucesso. Verifique se você está conectado a internet e se possui acesso aos seguintes endereços:");
            lRetorno.isMensagemRetorno += "\r\n\r\n" + funcoesWeb.ObterUrlServidor();
            lRetorno.isMensagemRetorno += ", *.amazonaws.com";

            // EndEdit moves pending control edits into iDadosInternet before any request uses it.
            iFormPrincipal.BindingSource5.EndEdit();

            try
            {
                // The S3 test runs only when the backup server answered; a failed answer without
                // an exception leaves ibConexaoInternetAtiva unchanged.
                if (funcoesWeb.ConsultarServidor().ibSucesso)
                {
                    Retorno lRetornoRequest;
                    API lControladorAmazonS3= new API();

                    // A new API instance runs TestaConexao for each test.
                    lRetornoRequest = lControladorAmazonS3.TestaConexao();

                    if (lRetornoRequest.ibSucesso)
                    {
                        iControleAplicacao.ibConexaoInternetAtiva = true;
                        lRetorno.ibSucesso = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from either server, marks the connection inactive and is logged;
                // the failure message prepared above is returned.
                iControleAplicacao.ibConexaoInternetAtiva = false;
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao testar a conexão", ex);
            }

            return lRetorno;
        }
        #endregion

        #region Aba Início

        /// <summary>
        /// Configured means a linked station plus a cached client whose contract situation is 1.
        /// </summary>
        private bool isAgenteConfigurado()
        {
            bool lbAgenteConfigurado = true;

            // The inner null check is redundant after the || but does not change the result.
            if (iDadosEstacaoVinculada == null || iDadosCliente == null || (iDadosCliente != null && iDadosCliente.situacaoContrato != 1))
            {
                lbAgenteConfigurado = false;
            }

            return lbAgenteConfigurado;
        }

        /// <summary>
        /// Starts the backup service only if the registry connection, written by gravar, matches
        /// the current connection and the database allows processing.
        /// </summary>
        public Retorno iniciarProcesso()
        {
            Retorno lRetorno = new Retorno();
            try
            {
                // The "conexao" value is the one gravarDadosAcoesADM writes; a mismatch means the
                // connection changed without being saved.
                string lsConexao = RegistroSistema.LerValor("conexao", 1);
                //Validações
                if (Utils.compararString(lsConexao, DadosAplicacao.isConexao) == 0)
                {
                    lRetorno.ibSucesso = true;
                }
                else
                {
                    lRetorno.isMensagemRetorno = "É necessário gravar as alterações ao alterar a conexão com o banco de dados.";
                }

                // Database availability is checked before the service start, as in inicializar.
                if (lRetorno.ibSucesso)
                    lRetorno = iControleAplicacao.isProcessamentoBancoLiberado();

                // Reaches the service controller only when both checks passed.
                if (lRetorno.ibSucesso)
                    lRetorno = iControleProcessoBackup.IniciarServico();
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao iniciar o processo.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Stops the service; an exception is logged and returned as a failure.
        /// </summary>
        public Retorno pararProcesso()
        {
            try
            {
                return iControleProcessoBackup.PararServico();
            }
            catch (Exception e)
            {
                return ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao parar o processo.", e);
            }
        }

        #endregion

        #region Aba Backups

        /// <summary>
        /// Enables the retry buttons for the selected in-progress row while the service runs; it
        /// only enables, so callers must disable them on selection change, and
        /// aiLinhaGridSelecionada must be a valid index into backupsAndamento.
        /// </summary>
        public void habilitaBotoesRefazerReenviar(int aiLinhaGridSelecionada)
        {
            // The row index maps to the list stored by atualizarGrids, which is the list bound to
            // DataGridView2.
            DadosBackup lDadosBackup = iBackupsGrids.backupsAndamento[aiLinhaGridSelecionada];

            // With the service stopped, no retry button is enabled.
            if (iControleProcessoBackup.IsExecutando())
            {
                // Situation -6 enables Button13, the resend button that reenviarBackup disables
                // again.
                if (lDadosBackup.situacao == -6)
                    iFormPrincipal.Button13.Enabled = true;

                // Situations -1 to -4 and -7 enable Button11, the redo button that refazerBackup
                // disables again.
                if (lDadosBackup.situacao == -1
                    || lDadosBackup.situacao == -2
                    || lDadosBackup.situacao == -3
                    || lDadosBackup.situacao == -4
                    || lDadosBackup.situacao == -7)
                {
                    iFormPrincipal.Button11.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Resets the selected in-progress backup to be done again and saves it; it is applied to
        /// the snapshot object itself, so the grid shows the change once it is refreshed.
        /// </summary>
        public Retorno refazerBackup(int aiLinhaGridSelecionada)
        {
            Retorno lRetorno = new Retorno();

            try
            {
                // An invalid row index throws here and is caught as an error.
                DadosBackup lDadosBackup = iBackupsGrids.backupsAndamento[aiLinhaGridSelecionada];
                // Situation 0 moves the row to the upcoming grid at the next refresh; prazo 1 and
                // an empty uploadID clear the old attempt.
                lDadosBackup.situacao = 0;
                lDadosBackup.prazo = 1;
                lDadosBackup.uploadID = "";

                // Saved at once so the service sees the new state.
                iControleAplicacao.iControleBanco.salvarDadosBackup(lDadosBackup);

                iFormPrincipal.Button11.Enabled = false;

                // The flag asks for a grid refresh without waiting for the next regular cycle.
                ibAtualizarGridsBackupsAgora = true;
                lRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao solicitar a nova realização do backup.", e);
            }

            return lRetorno;
        }

        /// <summary>
        /// Queues the selected backup's existing result file for upload again by setting situacao 5
        /// with a zero retry counter and no upload ID.
        /// </summary>
        public Retorno reenviarBackup(int aiLinhaGridSelecionada)
        {
            Retorno lRetorno = new Retorno();

            try
            {
                DadosBackup lDadosBackup = iBackupsGrids.backupsAndamento[aiLinhaGridSelecionada];
                // 5 stays inside the in-progress range 1 to 7 used by carregarGridsBackups.
                lDadosBackup.situacao = 5;
                lDadosBackup.quantidadeTentativaReenvio = 0;
                lDadosBackup.uploadID = "";

                // A backup marked adaptarUploadS3 = 1 is switched to 2, and its result file hash
                // is recomputed with Utils.calcularHashArquivoS3 before saving; the change is
                // logged with the backup's sequence number.
                if (lDadosBackup.adaptarUploadS3 == 1)
                {
                    ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Adaptando Upload do backup de sequencial " + lDadosBackup.sequencial + "  para Amazon S3");
                    lDadosBackup.adaptarUploadS3 = 2;
                    lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(lDadosBackup.caminhoArquivoResultado);
                }

                // The changed fields and the hash are saved together in one call.
                iControleAplicacao.iControleBanco.salvarDadosBackup(lDadosBackup);

                iFormPrincipal.Button13.Enabled = false;

                ibAtualizarGridsBackupsAgora = true;
                lRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao,
                    "Ocorreu um erro ao solicitar reenvio do backup.", e);
            }

            return lRetorno;
        }
        #endregion
    }
}
