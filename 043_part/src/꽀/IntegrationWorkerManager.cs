/*
 * Starts, tracks and stops the worker threads of the service. Initialize reads job rows from the
 * database and turns each accepted row into a ControleDestino. It picks a ThreadAcaoBase for each
 * job from the job's destination type and execution group, starts one named thread per job with
 * the control as its argument, and then starts monitors and two further workers.
 * InitializeIntegrationBanking starts a separate fixed set of workers, and all but one of them
 * share integrationCancellation. Stop and StopIntegrationBanking cancel the token sources, signal
 * the workers and then block, polling their running flags every two seconds. The executionJobs
 * list and the ThreadNameRegistry in environmentManager are shared by these paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using atendimento.Enums;

namespace 꽀
{
    /// <summary>
    /// Creates, starts and stops the execution threads of the integration service.
    /// </summary>
    public class IntegrationWorkerManager
    {
        /// <summary>
        /// Set by InitializeIntegrationBanking and signalled by StopIntegrationBanking through
        /// Parar. It is one of the four fields that must all be non-null before
        /// WaitIntegrationBankingThreads runs its combined wait on EmExecucao.
        /// </summary>
        private global::꽫.MonitorServico bankingImport;

        /// <summary>
        /// Built with integrationCancellation, and its thread receives this manager as the start
        /// argument. In WaitIntegrationBankingThreads it appears only in the null check that guards
        /// the combined wait.
        /// </summary>
        private global::TorreTro.CompanyBlockMonitor bankingProcessing;

        /// <summary>
        /// Its thread also receives this manager as the start argument. StopIntegrationBanking
        /// makes no call on it beyond cancelling the source it was built with, and afterwards waits
        /// until its EmExecucao flag is false.
        /// </summary>
        private global::꽫.ProcessadorAcoes bankingMessages;

        /// <summary>
        /// Created by StartBankingJobs with bankingJobsCancellation, which both Stop and
        /// StopIntegrationBanking cancel.
        /// </summary>
        private global::atendimento.Transmissao.Threads.Rotinas.Exclusoes.RestauracaoClienteInadimplenteThread bankingJobs;

        /// <summary>
        /// Built with integrationCancellation, null and true, and started with the registry as
        /// argument. It gets no stop call of its own.
        /// </summary>
        private global::Rotinas.ExecucaoConclusaoPedidos bankingOrchestration;

        /// <summary>
        /// Built in the same way as bankingOrchestration, with integrationCancellation, null and
        /// true.
        /// </summary>
        private global::WatchdogMonitorServicoDominioHost.MonitorLicitaNet implantationOrchestration;

        /// <summary>
        /// Exists only when EventLogServico.DataCenter was true during
        /// InitializeIntegrationBanking, and stays null otherwise.
        /// </summary>
        private 꽒.ImplantationIntegration implantationIntegration;

        /// <summary>
        /// The only worker thread kept in a field. The threads of every other worker are held in
        /// locals and then dropped.
        /// </summary>
        private Thread bankingJobsThread;

        /// <summary>
        /// Public, and created only when EventLogServico.DataCenter is false. Its Configuracao
        /// comes from GetDatabaseName, and when it is set, StopIntegrationBanking waits on its
        /// EmExecucao flag.
        /// </summary>
        public global::꽫.AtualizadorAgente OnvioMessenger;

        private global::꽫.ReprocessadorTabelas bankingPeriodicQueries;

        /// <summary>
        /// The only banking worker built with queueCancellation rather than
        /// integrationCancellation. This lets StopQueueProcessing stop it on its own, and
        /// StopIntegrationBanking neither cancels nor waits on it.
        /// </summary>
        private global::TorreTro.OnvioStatusMonitor bankingQueuedQueries;

        /// <summary>
        /// Provides the default connection used by Initialize() and GetDatabaseName. Its
        /// MonoUsuario flag decides the notification and failure settings of each job and whether
        /// the sequential runner starts.
        /// </summary>
        public ExecucaoServico ServiceEnvironment;

        private global::꽫.ProcessadorAtendimento onvioApiImport;

        /// <summary>
        /// Receives this manager as its thread argument. StopIntegrationBanking waits until its
        /// EM_EXECUCAO flag clears, and it is the last worker waited on.
        /// </summary>
        private global::꼻.TorreTro limitWorker;

        /// <summary>
        /// Created only when EventLogServico.DataCenter is true. StopIntegrationBanking calls
        /// Disconnect on it and then waits on IsRunning.
        /// </summary>
        private global::Onvio.Transmissao.OnvioServiceMessengerAction.ActionSynchronizationWorker secondLimitWorker;

        private global::꽫.CampanhaSms thirdLimitWorker;

        private global::TorreTro.Rotinas.MonitorCertificadoDigital clipWorker;

        /// <summary>
        /// Created only when both EventLogServico.DataCenter and IsWebSocketEnabled are true at
        /// initialization, so Stop and Wait skip it when it is null.
        /// </summary>
        private global::TrayDorleVex.DatabaseHealthMonitor eSocialWorker;

        private global::꽫.꽫꽦 reinfWorker;

        private global::TorreTro.Rotinas.MonitorBeneficiosBanking deReWorker;

        /// <summary>
        /// Started through ThreadStart with no argument, unlike most workers here. Shutdown calls
        /// Parar and then waits on Executando.
        /// </summary>
        private global::꽒.ColetaAtendimento initializer;

        /// <summary>
        /// Created by Initialize only when at least one job row was accepted. Stop calls Parar on
        /// it after all jobs have finished.
        /// </summary>
        private global::Atendimento.Notificacoes.MonitorNotificacoes licenseControl;

        /// <summary>
        /// Started on every pass through the main path of Initialize, even when no rows were read.
        /// Stop calls FinalizarWebSocket on it.
        /// </summary>
        private global::TorreTro_cSharp.WebSocketOnvio summary;

        /// <summary>
        /// Recreated on each StartBankingJobs call. Both Stop and StopIntegrationBanking cancel it.
        /// </summary>
        private CancellationTokenSource bankingJobsCancellation;

        /// <summary>
        /// Recreated on each StartCalculationOffloading call. It is also cancelled by both Stop and
        /// StopIntegrationBanking.
        /// </summary>
        private CancellationTokenSource offloadingCancellation;

        /// <summary>
        /// Shared by every worker that InitializeIntegrationBanking starts, except
        /// bankingQueuedQueries. A single Cancel in StopIntegrationBanking therefore reaches all of
        /// them.
        /// </summary>
        private CancellationTokenSource integrationCancellation;

        /// <summary>
        /// Governs only bankingQueuedQueries and is cancelled only by StopQueueProcessing.
        /// </summary>
        private CancellationTokenSource queueCancellation;

        /// <summary>
        /// Recreated by each Initialize call and handed to every ControleDestino built in that
        /// call. Stop cancels all jobs at once through it.
        /// </summary>
        private CancellationTokenSource jobsCancellation;

        /// <summary>
        /// Started alongside summary in Initialize and finalized after it in Stop.
        /// </summary>
        private global::TorreTro_cSharp.WebSocketOnvioIceberg serviceMonitoring;

        private global::꽒.OrquestradorExclusaoHistoricoAuditoria calculationOffloading;

        /// <summary>
        /// Created in the constructor and passed as the start argument to most non-job threads.
        /// Each job control also receives it before its thread starts.
        /// </summary>
        private global::꽷.ThreadNameRegistry environmentManager;

        /// <summary>
        /// Environment manager.
        /// </summary>
        public global::꽷.ThreadNameRegistry EnvironmentManager
        {
            get { return environmentManager; }
            // Replacing the registry affects only threads and jobs started afterwards. Objects
            // already started keep the reference they were given.
            set { environmentManager = value; }
        }

        /// <summary>
        /// Contains a list with the execution jobs.
        /// </summary>
        private List<ControleDestino> executionJobs = new List<ControleDestino>();

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="environment"> Environment of the service. </param>
        public IntegrationWorkerManager(ExecucaoServico environment)
        {
            // Kept so that Initialize() and GetDatabaseName can reach ServiceEnvironment.Conexao
            // and MonoUsuario later.
            ServiceEnvironment = environment;
            EnvironmentManager = new global::꽷.ThreadNameRegistry();
            // Registers the constructing thread's id in the new registry with the value from
            // a.gv.꼹(), before any worker is started. The result of TryRegister is not checked.
            environmentManager.TryRegister(global::꽷.ThreadNameRegistry.GetCurrentThreadId(), a.gv.꼹());
        }

        /// <summary>
        /// Starts the execution of the service with the connection of the current environment.
        /// </summary>
        /// <returns> Returns the object from type <see cref="InitializationReturn"/> with the result of the initialization of the services. </returns>
        public InitializationReturn Initialize()
        {
            // Reads ServiceEnvironment.Conexao outside the overload's try block. A null
            // ServiceEnvironment therefore throws to the caller instead of producing Error.
            return Initialize(ServiceEnvironment.Conexao);
        }

        /// <summary>
        /// Starts the execution of the service with the selected connection.
        /// </summary>
        /// <param name="connection"> Connection with database. </param>
        /// <returns> Returns the object from type <see cref="InitializationReturn"/> with the result of the initialization of the services. </returns>
        public InitializationReturn Initialize(MultiConexaoSybase connection)
        {
            var sql = new StringBuilder();
            // These three process-wide flags are set before anything is validated, and they stay
            // set even when initialization later fails or is skipped.
            EstadoProcesso.DefinirSessaoRenovar(true);
            EstadoProcesso.DefinirIniciado(true);
            global::꼻.FormatacaoSessaoCompartilhada.꽫(true);
            InitializationReturn result;
            // Both flags start false. OneWorkerEnabled is filled from the database once the query
            // is built, and web_socket_enabled turns true when the first row is accepted.
            bool OneWorkerEnabled = false;
            bool web_socket_enabled = false;
            // A fresh source for each call. Every ControleDestino created below shares it, so Stop
            // reaches all jobs of this call with a single Cancel.
            jobsCancellation = new CancellationTokenSource();
            // Preset to Error, so only a try block that runs to its end reports Success. A
            // ThreadStartException turns the result into AppAbort instead.
            result = InitializationReturn.Error;
            try
            {
                /* Clear previous list */
                executionJobs.Clear();
                /* Verify if have information */
                if (IsFidelizeConnection(connection) == false || IsRestrictedMode())
                {
                    EventLogServico.IncluirLog(a.gv.꼺(), Thread.CurrentThread.Name, a.gv.꼥(), a.gv.꽵(), (MultiConexaoSybase)null);
                    /* Fill query with predefined structure */
                    sql.Length = 0;
                    sql.Append(a.gv.꼦());
                    sql.Append(a.gv.꽆());
                    sql.Append(a.gv.꽏());
                    sql.Append(a.gv.꾑());
                    sql.Append(a.gv.꼱());
                    sql.Append(a.gv.꾊());
                    sql.Append(a.gv.꽟());

                    // The extra fragment is appended only for a Fidelize connection in restricted
                    // mode. The check at the later argument must stay in step with it so that the
                    // query and its arguments match, and each check repeats the database query and
                    // registry read.
                    if (IsFidelizeConnection(connection) && IsRestrictedMode())
                    {
                        EventLogServico.IncluirLog(a.gv.꽌(), Thread.CurrentThread.Name, a.gv.꼫(), a.gv.꽵(), (MultiConexaoSybase)null);
                        sql.Append(a.gv.꽤());
                    }

                    ODBCManager obj = new ODBCManager
                    {
                        CommandModel = sql.ToString(),
                        TableName = a.gv.꾂()
                    };
                    // The argument value 1 applies in every case. The value 18 is added below only
                    // in the Fidelize restricted case.
                    obj.AddArgumentsValue(a.gv.꽖(), 1);

                    if (IsFidelizeConnection(connection) && IsRestrictedMode())
                    {
                        obj.AddArgumentsValue(a.gv.꾔(), 18);
                    }

                    InteracaoBancoServico settings = new InteracaoBancoServico(connection);
                    // Single-user mode is read from the database once per call and drives the
                    // acceptance check in the row loop.
                    OneWorkerEnabled = settings.ModoMonoUsuario();

                    // The table is disposed when the loop ends, after all job threads have already
                    // been started.
                    using (var dataTable = connection.GetDataTable(obj, false))
                    {
                        // Columns are read by position: group, group type, group id, destination
                        // type and description. A DBNull in any of the first four makes
                        // Convert.ToInt32 throw, which ends the loop with Error while threads from
                        // earlier rows keep running.
                        foreach (DataRow dr in dataTable.Rows)
                        {
                            ControleDestino item = new ControleDestino();

                            item.DefinirGrupoExecucao((ExecutionGroup)Convert.ToInt32(dr.ItemArray[0]));
                            item.DefinirTipoGrupoExecucao((ExecutionGroupType)Convert.ToInt32(dr.ItemArray[1]));
                            item.DefinirIdGrupoExecucao(Convert.ToInt32(dr.ItemArray[2]));
                            item.DefinirTipoDestino((DestinationType)Convert.ToInt32(dr.ItemArray[3]));
                            item.DefinirDescricaoControle(Convert.ToString(dr.ItemArray[4]));
                            // New jobs start unstopped and with IntegracaoEnviada true. WaitJobs
                            // keeps waiting for as long as any job keeps that flag true.
                            item.DefinirParado(false);
                            item.DefinirIntegracaoEnviada(true);
                            // Notification and failure control follow the service's MonoUsuario
                            // setting, not the OneWorkerEnabled value read from the database.
                            item.DefinirIntegracaoNotificada(ServiceEnvironment.MonoUsuario);
                            item.DefinirControleFalha(ServiceEnvironment.MonoUsuario);
                            item.DefinirCancelamento(jobsCancellation);
                            item.DefinirContagemTempo(EventLogServico.ContagemTempo);
                            // A row is skipped only when single-user mode is off and the
                            // destination is OnvioWebSocket. For example, OnvioWebSocket with the
                            // mode on is accepted, and any other destination is always accepted.
                            if (!(OneWorkerEnabled == false & item.TipoDestino() == DestinationType.OnvioWebSocket))
                            {
                                // Set by the first accepted row of any destination type, and it
                                // gates the start of licenseControl below.
                                web_socket_enabled = true;
                                executionJobs.Add(item);

                                global::꽫.ThreadAcaoBase thread = null;

                                // Six destinations plus BankingAccountsPayable are resolved by
                                // execution group in GetIntegrationThread. The others map to fixed
                                // factories, and unlisted destinations fall to GetDefaultThread.
                                switch (item.TipoDestino())
                                {
                                    case DestinationType.AtendimentoOnvio:
                                    case DestinationType.ContaAzul:
                                    case DestinationType.OnvioMessenger:
                                    case DestinationType.OnvioWebSocket:
                                    case DestinationType.IcebergWebSocket:
                                    case DestinationType.BankingPayroll:
                                        thread = GetIntegrationThread(item.GrupoExecucao(), connection);
                                        break;
                                    case DestinationType.BankingAccountsPayable:
                                        thread = GetIntegrationThread(item.GrupoExecucao(), connection);
                                        break;
                                    case DestinationType.AuditorAsis:
                                        thread = GetAuditorAsisThread();
                                        break;
                                    case DestinationType.OnvioViaOperations:
                                        thread = GetOperationsThread(item.GrupoExecucao());
                                        break;
                                    case DestinationType.EfdReinf:
                                        thread = GetReinfThread();
                                        break;
                                    case DestinationType.DeRE:
                                        thread = GetDeReThread();
                                        break;
                                    case DestinationType.ReceitaIntegra:
                                        // GetReceitaIntegraThread returns null for any group other
                                        // than CredenciaisReceitaIntegra.
                                        thread = GetReceitaIntegraThread(item.GrupoExecucao());
                                        break;
                                    case DestinationType.IngestaoESocial:
                                        thread = GetESocialIngestionThread(item.GrupoExecucao());
                                        break;
                                    case DestinationType.NFEventos:
                                        thread = GetNFEventosThread();
                                        break;
                                    default:
                                        thread = GetDefaultThread(item.GrupoExecucao());
                                        break;
                                }
                                // The registry must be attached before Start, because the worker
                                // receives only the control object as its argument.
                                item.DefinirRegistroThreads(environmentManager);

                                Thread obj1 = new Thread(new ParameterizedThreadStart(thread.ExecutaThread));
                                // ManagedThreadId is already assigned when the Thread is
                                // constructed, so it can be stored in the control before the
                                // thread starts.
                                item.DefinirOrdemPreferencia(obj1.ManagedThreadId);
                                // The thread name comes from the same column as the control
                                // description, and it must be set before Start.
                                obj1.Name = dr.ItemArray[4].ToString();
                                obj1.Start(item);
                            }
                        }
                    }

                    // In single-user mode one extra thread receives the executionJobs list itself,
                    // not a copy. A later Clear in another Initialize call changes what that
                    // thread sees.
                    if (ServiceEnvironment.MonoUsuario)
                    {
                        global::TorreTro.SequentialTaskRunner jobsMonitor = new global::TorreTro.SequentialTaskRunner { Tasks = executionJobs };
                        Thread monitorThread = new Thread(new ThreadStart(jobsMonitor.Run));
                        monitorThread.Name = a.gv.꽢();
                        monitorThread.Start();
                    }

                    // Started only when at least one row was accepted, on the same connection as
                    // the jobs.
                    if (web_socket_enabled)
                    {
                        licenseControl = new global::Atendimento.Notificacoes.MonitorNotificacoes();
                        licenseControl.Iniciar(connection);
                    }

                    summary = new global::TorreTro_cSharp.WebSocketOnvio();
                    summary.Iniciar(connection);

                    serviceMonitoring = new global::TorreTro_cSharp.WebSocketOnvioIceberg();
                    serviceMonitoring.Iniciar(connection);

                    // StartBankingJobs and StartCalculationOffloading catch and log their own
                    // failures. The result of Initialize stays Success even if either one fails.
                    StartBankingJobs(connection);

                    StartCalculationOffloading(connection);
                }
                else
                {
                    EventLogServico.IncluirLog(a.gv.꾋(), Thread.CurrentThread.Name, a.gv.꽐(), a.gv.꽵(), connection);
                }

                // Reached both after a full start and after the skipped branch. The caller cannot
                // tell the two apart from the result.
                result = InitializationReturn.Success;
            }
            catch (ThreadStartException ex)
            {
                result = InitializationReturn.AppAbort;
                EventLogServico.IncluirLog(a.gv.꼾() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꼘(), a.gv.꼣(), connection);
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the exception type and message and returns
                // Error.
                EventLogServico.IncluirLog(a.gv.꼮() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꾗(), a.gv.꼣(), connection);
                result = InitializationReturn.Error;
            }
            return result;
        }

        /// <summary>
        /// Gets an instance of the thread for the Receita Integra credentials group.
        /// </summary>
        /// <param name="executionGroup"> A <see cref="ExecutionGroup"/> representing a group of jobs. </param>
        /// <returns> Returns an instance of the thread, or null for other groups. </returns>
        private global::꽫.ThreadAcaoBase GetReceitaIntegraThread(ExecutionGroup executionGroup)
        {
            global::꽫.ThreadAcaoBase thread = null;

            // Only CredenciaisReceitaIntegra yields a worker, and every other group returns null.
            if (executionGroup == ExecutionGroup.CredenciaisReceitaIntegra)
            {
                thread = new 꽋.ServicoCredenciaisReceitaIntegra();
            }
            return thread;
        }

        /// <summary>
        /// Starts the banking jobs thread.
        /// </summary>
        /// <param name="connection"> Connection with database. </param>
        private void StartBankingJobs(MultiConexaoSybase connection)
        {
            try
            {
                // A new source on each call, so the worker sees cancellation only from the most
                // recent source.
                bankingJobsCancellation = new CancellationTokenSource();
                bankingJobs = new global::atendimento.Transmissao.Threads.Rotinas.Exclusoes.RestauracaoClienteInadimplenteThread(bankingJobsCancellation, null, true, null);
                // This thread is kept in bankingJobsThread. The worker is built with the source,
                // null, true and null, and it receives the registry as its start argument.
                bankingJobsThread = new Thread(new ParameterizedThreadStart(bankingJobs.Executar));
                bankingJobsThread.Name = a.gv.꽯();
                bankingJobsThread.Start(environmentManager);
            }
            catch (Exception ex)
            {
                // Failures are logged with the message only and are not rethrown, so Initialize
                // carries on to StartCalculationOffloading.
                EventLogServico.IncluirLog(a.gv.꽻() + ex.Message, Thread.CurrentThread.Name, a.gv.꽥(), a.gv.꼣(), connection);
            }
        }

        /// <summary>
        /// Starts the calculation offloading thread.
        /// </summary>
        /// <param name="connection"> Connection with database. </param>
        private void StartCalculationOffloading(MultiConexaoSybase connection)
        {
            try
            {
                // Recreated on every call, in the same way as in StartBankingJobs. Stop and
                // StopIntegrationBanking cancel whichever source is current.
                offloadingCancellation = new CancellationTokenSource();
                calculationOffloading = new global::꽒.OrquestradorExclusaoHistoricoAuditoria(offloadingCancellation, null, true);
                Thread offloadingThread = new Thread(new ParameterizedThreadStart(calculationOffloading.Executar));
                offloadingThread.Name = a.gv.꽸();

                // The thread is held only in a local. Shutdown reaches it solely through
                // offloadingCancellation.
                offloadingThread.Start(environmentManager);
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼚() + ex.Message, Thread.CurrentThread.Name, a.gv.꽹(), a.gv.꼣(), connection);
            }
        }

        /// <summary>
        /// Gets an instance of a thread to execute from a correct group in the integration worker.
        /// </summary>
        /// <param name="executionGroup"> A <see cref="ExecutionGroup"/> representing a group of jobs. </param>
        /// <param name="connection"> Connection with database. </param>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetIntegrationThread(ExecutionGroup executionGroup, MultiConexaoSybase connection)
        {
            global::꽫.ThreadAcaoBase thread = null;
            // For most groups the single-thread setting picks between a single-thread class and a
            // pooled class. For example, Costs with ModoMonoUsuario true gives
            // GrupoExecucaoCustosThreadUnica, and with it false gives GrupoExecucaoCustos.
            switch (executionGroup)
            {
                case ExecutionGroup.IntegrationBanking:
                    // IntegrationBanking, OnvioMigrationSync, CargaInicialBRClient, Monitoring and
                    // LancamentosContabeisContaAzul ignore the single-thread setting.
                    thread = new 꽋.ServicoIntegracaoBancaria();
                    break;
                case ExecutionGroup.OnvioMigrationSync:
                    thread = new 꽇.GrupoExecucaoOnvioMigrationSync();
                    break;
                case ExecutionGroup.Costs:
                    // IsSingleThreadEnabled builds new settings and queries the database on every
                    // call, so this runs once for each job row that reaches it.
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.GrupoExecucaoCustosThreadUnica();
                    }
                    else
                    {
                        thread = new 꽋.GrupoExecucaoCustos();
                    }

                    break;
                case ExecutionGroup.OnvioPayroll:
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.ThreadAcaoOnvioPublicacaoServico();
                    }
                    else
                    {
                        // OnvioPayroll shares GrupoExecucaoPublicacao with the publication groups
                        // in multi-thread mode, but uses its own class in single-thread mode.
                        thread = new 꽋.GrupoExecucaoPublicacao();
                    }

                    break;
                case ExecutionGroup.OnvioPublication:
                case ExecutionGroup.OnvioMessengerPublication:
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.ThreadAcaoOnvioGlobalServico();
                    }
                    else
                    {
                        thread = new 꽋.GrupoExecucaoPublicacao();
                    }

                    break;
                case ExecutionGroup.API:
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.꽋꾊();
                    }
                    else
                    {
                        thread = new 꽋.꽋꼾();
                    }

                    break;
                case ExecutionGroup.OnvioBoxe:
                case ExecutionGroup.BaixaEncargosContaAzul:
                case ExecutionGroup.LancamentosContabeis:
                case ExecutionGroup.LancamentosIceberg:
                case ExecutionGroup.ContasFinanceirasIceberg:
                case ExecutionGroup.LoanInformationBanking:
                case ExecutionGroup.PayrollLoan:
                case ExecutionGroup.PlanoContasContaAzul:
                case ExecutionGroup.BrClientWebSocket:
                case ExecutionGroup.DominioBeneficios:
                case ExecutionGroup.ApuracaoAssistidaRecebimento:
                    // Eleven groups share the same WebSocket pair of classes, chosen only by the
                    // single-thread setting.
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.GrupoExecucaoWebSocketThreadUnica();
                    }
                    else
                    {
                        thread = new 꽋.GrupoExecucaoWebSocket();
                    }

                    break;
                case ExecutionGroup.DadosAdicionaisEmpresa:
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽋.꽋꽄();
                    }
                    else
                    {
                        thread = new 꽋.꽋꾂();
                    }

                    break;
                case ExecutionGroup.CargaInicialBRClient:
                    thread = new 꽋.ServicoCargaInicialBRClient();
                    break;
                case ExecutionGroup.BankingAccountsPayable:
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽇.ThreadAcaoOnvioServico();
                    }
                    else
                    {
                        thread = new 꽋.꽋꽿();
                    }

                    break;
                case ExecutionGroup.Monitoring:
                    thread = new 꽋.ServicoMonitoramento();
                    break;
                case ExecutionGroup.LancamentosContabeisContaAzul:
                    thread = new 꽋.TarefaLancamentosContabeis();
                    break;
                default:
                    // Unlisted groups get the same pair as BankingAccountsPayable, so this method
                    // never returns null.
                    if (IsSingleThreadEnabled(connection))
                    {
                        thread = new 꽇.ThreadAcaoOnvioServico();
                    }
                    else
                    {
                        thread = new 꽋.꽋꽿();
                    }

                    break;
            }
            return thread;
        }

        /// <summary>
        /// Gets an instance of a thread to execute Auditor Asis ETL.
        /// </summary>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetAuditorAsisThread()
        {
            // Uses the same class as the fallback in GetDefaultThread.
            return new 꽷.IntegrationWorker();
        }

        /// <summary>
        /// Gets an instance of a thread to execute from a correct group in the integration operations.
        /// </summary>
        /// <param name="executionGroup"> A <see cref="ExecutionGroup"/> representing a group of jobs. </param>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetOperationsThread(ExecutionGroup executionGroup)
        {
            global::꽫.ThreadAcaoBase thread = null;
            // Any group other than Operations gets GrupoExecucaoFilaEnvio.
            if (executionGroup == ExecutionGroup.Operations)
            {
                thread = new 꽇.GrupoExecucaoOperations();
            }
            else
            {
                thread = new 꽇.GrupoExecucaoFilaEnvio();
            }
            return thread;
        }

        /// <summary>
        /// Gets an instance of a thread to execute Reinf ETL.
        /// </summary>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetReinfThread()
        {
            return new 꽇.GrupoExecucaoReinf();
        }

        /// <summary>
        /// Gets an instance of a thread to execute DE-RE ETL.
        /// </summary>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetDeReThread()
        {
            return new 꽇.GrupoExecucaoDeRE();
        }

        /// <summary>
        /// Gets an instance of a thread to execute from a correct group in the eSocial ingestion.
        /// </summary>
        /// <param name="executionGroup"> A <see cref="ExecutionGroup"/> representing a group of jobs. </param>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetESocialIngestionThread(ExecutionGroup executionGroup)
        {
            global::꽫.ThreadAcaoBase thread = null;

            // Any group other than IngestaoESocialCargaInicial gets the processing worker.
            if (executionGroup == ExecutionGroup.IngestaoESocialCargaInicial)
            {
                thread = new global::꽷.GrupoExecucaoCargaDesligamentoEsocial();
            }
            else
            {
                thread = new global::꽷.GrupoExecucaoProcessamentoEsocial();
            }
            return thread;
        }

        /// <summary>
        /// Gets an instance of a thread to execute the NFEventos ETL.
        /// </summary>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetNFEventosThread()
        {
            return new global::꽇.ConsumoNFEventos();
        }

        /// <summary>
        /// Gets an instance of a thread to execute from a correct group not covered by the other destinations.
        /// </summary>
        /// <param name="executionGroup"> A <see cref="ExecutionGroup"/> representing a group of jobs. </param>
        /// <returns> Returns an instance of the thread. </returns>
        private global::꽫.ThreadAcaoBase GetDefaultThread(ExecutionGroup executionGroup)
        {
            global::꽫.ThreadAcaoBase thread = null;

            switch (executionGroup)
            {
                case ExecutionGroup.RestrictedESocial:
                    thread = new 꽋.ServicoESocialRestrito();
                    break;
                case ExecutionGroup.OfficialESocial:
                    thread = new 꽋.ServicoESocialOficial();
                    break;
                case ExecutionGroup.Quantum:
                    thread = new 꽇.GrupoExecucaoQuantum();
                    break;
                case ExecutionGroup.BankingBaixaParcelaNF:
                    thread = new 꽇.GrupoExecucaoBankingBaixaParcelaNF();
                    break;
                case ExecutionGroup.ApiFolha:
                    thread = new 꽇.GrupoExecucaoApiFolha();
                    break;
                case ExecutionGroup.MonitorSindical:
                    thread = new 꽇.GrupoExecucaoMonitorSindical();
                    break;
                case ExecutionGroup.ContratacaoDominioIA:
                    thread = new 꽇.GrupoExecucaoContratacaoDominioIA();
                    break;
                // Unlisted groups fall back to IntegrationWorker, so this method never returns
                // null.
                default:
                    thread = new 꽷.IntegrationWorker();
                    break;
            }

            return thread;
        }

        /// <summary>
        /// Initialization for the Integration Banking service. This method must be called with a delay after the main thread initialization.
        /// </summary>
        /// <param name="connection"> Connection with database used for logging. </param>
        /// <returns> A <see cref="InitializationReturn"/> with information about the result. </returns>
        public InitializationReturn InitializeIntegrationBanking(MultiConexaoSybase connection = null)
        {

            // The connection parameter is used only for logging failures, and it may be null.
            InitializationReturn result = InitializationReturn.Error;
            try
            {

                // Two new sources on each call. Every worker below takes integrationCancellation,
                // except bankingQueuedQueries, which takes queueCancellation.
                integrationCancellation = new CancellationTokenSource();
                queueCancellation = new CancellationTokenSource();
                // This worker also receives this manager in its constructor, besides the token
                // source.
                bankingImport = new global::꽫.MonitorServico(integrationCancellation, this);
                Thread bankingImportThread = new Thread(new ParameterizedThreadStart(bankingImport.Executar));
                bankingImportThread.Name = a.gv.꽜();
                // Threads start one after another. If a later start throws, the workers already
                // running stay up while the result becomes AppAbort or Error.
                bankingImportThread.Start(environmentManager);
                onvioApiImport = new global::꽫.ProcessadorAtendimento(integrationCancellation);
                Thread onvioApiImportThread = new Thread(new ParameterizedThreadStart(onvioApiImport.Executar));
                onvioApiImportThread.Name = a.gv.꽾();
                onvioApiImportThread.Start(environmentManager);
                bankingProcessing = new global::TorreTro.CompanyBlockMonitor(integrationCancellation);
                Thread bankingProcessingThread = new Thread(new ParameterizedThreadStart(bankingProcessing.Run));
                bankingProcessingThread.Name = a.gv.꾍();
                // This worker and three others below receive this manager as their start argument
                // instead of the registry.
                bankingProcessingThread.Start(this);
                bankingMessages = new global::꽫.ProcessadorAcoes(integrationCancellation);
                Thread bankingMessagesThread = new Thread(new ParameterizedThreadStart(bankingMessages.Executar));
                bankingMessagesThread.Name = a.gv.꼳();
                bankingMessagesThread.Start(this);
                // The messenger runs only outside the data center. GetDatabaseName queries
                // ServiceEnvironment.Conexao, not the connection parameter.
                if (!EventLogServico.DataCenter)
                {
                    OnvioMessenger = new global::꽫.AtualizadorAgente(integrationCancellation);
                    OnvioMessenger.Configuracao = GetDatabaseName();
                    Thread messengerThread = new Thread(new ParameterizedThreadStart(OnvioMessenger.ExecutarThread));
                    messengerThread.Name = a.gv.꼙();
                    messengerThread.Start(environmentManager);
                }
                bankingPeriodicQueries = new global::꽫.ReprocessadorTabelas(integrationCancellation);
                Thread periodicQueriesThread = new Thread(new ParameterizedThreadStart(bankingPeriodicQueries.Executar));
                periodicQueriesThread.Name = a.gv.꽡();
                periodicQueriesThread.Start(environmentManager);
                bankingQueuedQueries = new global::TorreTro.OnvioStatusMonitor(queueCancellation);
                Thread queuedQueriesThread = new Thread(new ParameterizedThreadStart(bankingQueuedQueries.Run));
                queuedQueriesThread.Name = a.gv.꽽();
                queuedQueriesThread.Start(this);
                limitWorker = new global::꼻.TorreTro(integrationCancellation);
                Thread limitThread = new Thread(new ParameterizedThreadStart(limitWorker.IniciarServico));
                limitThread.Name = a.gv.꽘();
                limitThread.Start(this);
                thirdLimitWorker = new global::꽫.CampanhaSms(integrationCancellation);
                Thread thirdLimitThread = new Thread(new ParameterizedThreadStart(thirdLimitWorker.꽀));
                thirdLimitThread.Name = a.gv.꼝();
                thirdLimitThread.Start(environmentManager);
                clipWorker = new global::TorreTro.Rotinas.MonitorCertificadoDigital(integrationCancellation);
                Thread clipThread = new Thread(new ParameterizedThreadStart(clipWorker.Iniciar));
                clipThread.Name = a.gv.꽶();
                clipThread.Start(environmentManager);
                // Requires both the data-center flag and the registry value checked by
                // IsWebSocketEnabled.
                if (EventLogServico.DataCenter && IsWebSocketEnabled())
                {
                    eSocialWorker = new global::TrayDorleVex.DatabaseHealthMonitor(integrationCancellation);
                    Thread eSocialThread = new Thread(new ParameterizedThreadStart(eSocialWorker.Start));
                    eSocialThread.Name = a.gv.꽊();
                    eSocialThread.Start(environmentManager);
                }
                implantationOrchestration = new global::WatchdogMonitorServicoDominioHost.MonitorLicitaNet(integrationCancellation, null, true);
                Thread implantationOrchestrationThread = new Thread(new ParameterizedThreadStart(implantationOrchestration.Executar));
                implantationOrchestrationThread.Name = a.gv.꽲();
                implantationOrchestrationThread.Start(environmentManager);
                // The implantation integration and secondLimitWorker are created only in the data
                // center, and they stay null otherwise.
                if (EventLogServico.DataCenter)
                {
                    implantationIntegration = new 꽒.ImplantationIntegration(integrationCancellation, null, true, null, null, null, null);
                    Thread implantationIntegrationThread = new Thread(new ParameterizedThreadStart(implantationIntegration.꽀));
                    implantationIntegrationThread.Name = a.gv.꾇();
                    implantationIntegrationThread.Start(environmentManager);
                }
                bankingOrchestration = new global::Rotinas.ExecucaoConclusaoPedidos(integrationCancellation, null, true);
                Thread bankingOrchestrationThread = new Thread(new ParameterizedThreadStart(bankingOrchestration.Executar));
                bankingOrchestrationThread.Name = a.gv.꽴();
                bankingOrchestrationThread.Start(environmentManager);
                if (EventLogServico.DataCenter)
                {
                    secondLimitWorker = new global::Onvio.Transmissao.OnvioServiceMessengerAction.ActionSynchronizationWorker(integrationCancellation);
                    Thread secondLimitThread = new Thread(new ParameterizedThreadStart(secondLimitWorker.DoWork));
                    secondLimitThread.Name = a.gv.꾕();
                    secondLimitThread.Start(environmentManager);
                }
                reinfWorker = new global::꽫.꽫꽦(integrationCancellation);
                Thread reinfThread = new Thread(new ParameterizedThreadStart(reinfWorker.꽀));
                reinfThread.Name = a.gv.꽬();
                reinfThread.Start(environmentManager);
                deReWorker = new global::TorreTro.Rotinas.MonitorBeneficiosBanking(integrationCancellation);
                Thread deReThread = new Thread(new ParameterizedThreadStart(deReWorker.Iniciar));
                deReThread.Name = a.gv.꽕();
                deReThread.Start(environmentManager);
                initializer = new global::꽒.ColetaAtendimento(integrationCancellation);
                // Started through ThreadStart, so this worker gets neither the registry nor the
                // manager.
                Thread initializerThread = new Thread(new ThreadStart(initializer.Executar));
                initializerThread.Name = a.gv.꼶();
                initializerThread.Start();
                result = InitializationReturn.Success;
            }
            catch (ThreadStartException ex)
            {
                // AppAbort leaves any workers already started running, with their fields set for
                // StopIntegrationBanking.
                result = InitializationReturn.AppAbort;
                EventLogServico.IncluirLog(a.gv.꼾() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꼟(), a.gv.꼣(), connection);
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼮() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꾒(), a.gv.꼣(), connection);
                result = InitializationReturn.Error;
            }
            return result;
        }

        /// <summary>
        /// Stops the thread of the queued queries and waits for it to finish.
        /// </summary>
        public void StopQueueProcessing()
        {
            // The token is cancelled and StopRequested is set, so both signals reach the worker
            // before the wait starts.
            if (queueCancellation != null)
            {
                queueCancellation.Cancel();
            }
            if (bankingQueuedQueries != null)
            {
                bankingQueuedQueries.StopRequested = true;
            }

            // Blocks the caller with no timeout until the worker reports that it is no longer
            // running.
            WaitQueueProcessing();
        }

        /// <summary>
        /// Waits until the thread of the queued queries is stopped.
        /// </summary>
        public void WaitQueueProcessing()
        {
            // When InitializeIntegrationBanking has never run the field is null, and the method
            // returns at once.
            if (bankingQueuedQueries != null)
            {
                // Polls every two seconds, so the caller may wait up to two seconds past the
                // moment the worker stops.
                while (bankingQueuedQueries.IsRunning)
                {
                    Thread.Sleep(2000);
                }
            }
        }

        /// <summary>
        /// Stops the execution jobs and the services started with them.
        /// </summary>
        public void Stop()
        {
            // Cancels the job, banking-jobs and offloading sources. The workers of
            // InitializeIntegrationBanking are left to StopIntegrationBanking.
            if (jobsCancellation != null)
            {
                jobsCancellation.Cancel();
            }
            if (bankingJobsCancellation != null)
            {
                bankingJobsCancellation.Cancel();
            }
            if (offloadingCancellation != null)
            {
                offloadingCancellation.Cancel();
            }

            // Each job is also flagged as stopped, in addition to the shared token being
            // cancelled.
            foreach (ControleDestino job in executionJobs)
            {
                job.DefinirParado(true);
            }

            // Blocks until no job still has IntegracaoEnviada set. The monitors below are stopped
            // only after that.
            WaitJobs();

            // Each of these three is checked for null, because Initialize may have taken its
            // skipped branch or never run.
            if (licenseControl != null)
            {
                licenseControl.Parar();
            }

            if (summary != null)
            {
                summary.FinalizarWebSocket();
            }

            if (serviceMonitoring != null)
            {
                serviceMonitoring.FinalizarWebSocket();
            }
        }

        /// <summary>
        /// Stops the integration of the WebSockets.
        /// </summary>
        public void StopWebSockets()
        {
            // Flags every tracked job as having an integration error. No thread is stopped, and
            // RestartWebSockets clears the same flag.
            foreach (ControleDestino job in executionJobs)
            {
                job.DefinirIntegracaoComErro(true);
            }
        }

        /// <summary>
        /// Restarts the WebSockets.
        /// </summary>
        public void RestartWebSockets()
        {
            foreach (ControleDestino job in executionJobs)
            {
                // Clears the flag on the current list only, so jobs dropped by a later Initialize
                // are not affected.
                job.DefinirIntegracaoComErro(false);
            }
        }

        /// <summary>
        /// Stops the integration Banking service and waits for its threads.
        /// </summary>
        public void StopIntegrationBanking()
        {
            // Cancels the integration, offloading and banking-jobs sources. queueCancellation is
            // left alone, so bankingQueuedQueries keeps running until StopQueueProcessing.
            if (integrationCancellation != null)
            {
                integrationCancellation.Cancel();
            }
            if (offloadingCancellation != null)
            {
                offloadingCancellation.Cancel();
            }
            if (bankingJobsCancellation != null)
            {
                bankingJobsCancellation.Cancel();
            }

            // Workers with an explicit stop method are signalled one by one. Those without one
            // receive no call here apart from the cancelled source.
            if (bankingImport != null)
            {
                bankingImport.Parar();
            }

            if (onvioApiImport != null)
            {
                onvioApiImport.Parar();
            }

            if (secondLimitWorker != null)
            {
                secondLimitWorker.Disconnect();
            }

            if (thirdLimitWorker != null)
            {
                thirdLimitWorker.꽀();
            }

            if (clipWorker != null)
            {
                clipWorker.Parar();
            }

            if (eSocialWorker != null)
            {
                eSocialWorker.Stop();
            }

            if (reinfWorker != null)
            {
                reinfWorker.꽷();
            }

            if (deReWorker != null)
            {
                deReWorker.Parar();
            }

            if (initializer != null)
            {
                initializer.Parar();
            }

            // Blocks until the polled workers report that they are no longer running.
            WaitIntegrationBankingThreads();
        }

        /// <summary>
        /// Waiting for all running jobs to be stopped.
        /// </summary>
        public void WaitJobs()
        {
            // Polls every two seconds with no timeout, so Stop blocks for as long as any job keeps
            // the flag set.
            var interval = TimeSpan.FromSeconds(2);

            while (true)
            {
                // A snapshot of the jobs that still have IntegracaoEnviada set. With an empty
                // executionJobs the loop ends on its first pass.
                var jobs = executionJobs.Where(item => item.IntegracaoEnviada()).ToArray();
                if (jobs.Any())
                {
                    if (EventLogServico.DataCenter)
                    {
                        for (int i = 0; i < jobs.Length; i++)
                        {
                            var item = jobs[i];
                            // The flag is read again, so a job that cleared it after the snapshot
                            // is not logged.
                            if (item.IntegracaoEnviada())
                            {
                                EventLogServico.IncluirLog(a.gv.꽞() + item.DescricaoControle() + a.gv.꼧(), Thread.CurrentThread.Name, a.gv.꽝(), a.gv.꽵(), (MultiConexaoSybase)null);
                            }
                        }

                        // Logs the number of jobs still pending in this pass. For example, three
                        // jobs with the flag set give a count of three.
                        EventLogServico.IncluirLog(string.Format(a.gv.꼜(), jobs.Count()), Thread.CurrentThread.Name, a.gv.꽠(), a.gv.꽵(), (MultiConexaoSybase)null);
                    }
                }
                else
                {
                    if (EventLogServico.DataCenter)
                    {
                        // Logged only in the data center, just before the loop exits.
                        EventLogServico.IncluirLog(a.gv.꼽(), Thread.CurrentThread.Name, a.gv.꽠(), a.gv.꽵(), (MultiConexaoSybase)null);
                    }
                    break;
                }
                Thread.Sleep(interval);
            }
        }

        /// <summary>
        /// Waits until the threads of the integration Banking service are stopped.
        /// </summary>
        private void WaitIntegrationBankingThreads()
        {
            bool finished = false;

            // The combined loop needs all four fields to be set. It then polls the EmExecucao
            // flags of bankingImport, bankingPeriodicQueries and onvioApiImport together every two
            // seconds.
            if (bankingImport != null && bankingProcessing != null && bankingPeriodicQueries != null && onvioApiImport != null)
            {
                while (finished == false)
                {
                    finished = bankingImport.EmExecucao == false &&
                    bankingPeriodicQueries.EmExecucao == false &&
                    onvioApiImport.EmExecucao == false;
                    if (finished == false)
                    {
                        Thread.Sleep(2000);
                    }
                }
            }

            // The remaining waits run one after another. Any worker left null, such as those
            // created only inside or outside the data center, is skipped.
            if (OnvioMessenger != null)
            {
                while (OnvioMessenger.EmExecucao)
                {
                    Thread.Sleep(2000);
                }
            }

            if (bankingMessages != null)
            {
                while (bankingMessages.EmExecucao)
                {
                    Thread.Sleep(2000);
                }
            }

            if (secondLimitWorker != null)
            {
                while (secondLimitWorker.IsRunning)
                {
                    Thread.Sleep(2000);
                }
            }

            if (thirdLimitWorker != null)
            {
                while (thirdLimitWorker.꽰꼫)
                {
                    Thread.Sleep(2000);
                }
            }

            if (clipWorker != null)
            {
                while (clipWorker.EmExecucao)
                {
                    Thread.Sleep(2000);
                }
            }

            if (eSocialWorker != null)
            {
                while (eSocialWorker.IsRunning)
                {
                    Thread.Sleep(2000);
                }
            }

            if (reinfWorker != null)
            {
                while (reinfWorker.꽋꼡)
                {
                    Thread.Sleep(2000);
                }
            }

            if (deReWorker != null)
            {
                while (deReWorker.EmExecucao)
                {
                    Thread.Sleep(2000);
                }
            }

            if (initializer != null)
            {
                while (initializer.Executando)
                {
                    Thread.Sleep(2000);
                }
            }

            if (limitWorker != null)
            {
                while (limitWorker.EM_EXECUCAO)
                {
                    Thread.Sleep(2000);
                }
            }
        }

        /// <summary>
        /// Gets the name of the database
        /// </summary>
        /// <returns>database name in string</returns>
        public string GetDatabaseName()
        {
            // Always uses ServiceEnvironment.Conexao. It does not take a connection parameter.
            var model = SelectsServico.SelectNomeBancoVersao();
            // This value is returned when the query yields no row.
            var result = a.gv.꽵();
            ODBCManager obj = new ODBCManager
            {
                CommandModel = model.ToString(),
                TableName = a.gv.꼡()
            };

            using (var dataTable = ServiceEnvironment.Conexao.GetDataTable(obj, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Only the first row is read, from the column named by a.gv.꼯().
                    result = dataTable.Rows[0][a.gv.꼯()].ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Validates if the connection is a Fidelize or Concorrent.
        /// </summary>
        /// <param name="connection"> Connection with database.</param>
        /// <returns>database type</returns>
        private bool IsFidelizeConnection(MultiConexaoSybase connection)
        {
            string sql = a.gv.꼿();
            ODBCManager obj = new ODBCManager
            {
                CommandModel = sql,
                TableName = a.gv.꽔()
            };

            // The query takes two fixed arguments and does not depend on the connection.
            obj.AddArgumentsValue(a.gv.꽉(), a.gv.꼷());
            obj.AddArgumentsValue(a.gv.꼼(), a.gv.꽚());

            using (var ds = connection.GetDataSet(obj))
            {
                // True only when a row exists and the column value, uppercased, equals a.gv.꽓().
                // An empty result returns false.
                return ds.Tables[a.gv.꽔()].Rows.Count > 0 && ds.Tables[a.gv.꽔()].Rows[0][a.gv.꼪()].ToString().ToUpper().Equals(a.gv.꽓());
            }
        }

        /// <summary>
        /// Gets if Restricted mode is set in Windows registry
        /// </summary>
        /// <returns> Boolean value indicating whether this Domain Integration Service is configured on Restricted Mode </returns>
        private bool IsRestrictedMode()
        {
            bool isRestricted = false;

            // Each OpenSubKey level uses the null-conditional operator, so a missing key at any
            // depth gives null and the method returns false.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(a.gv.꽨())?
                .OpenSubKey(a.gv.꽅())?.OpenSubKey(a.gv.꽧())?.OpenSubKey(a.gv.꾁());

            if (reg != null)
            {
                try
                {
                    // A missing value makes GetValue return null and ToString throw. The catch
                    // below turns that into false.
                    var value = reg.GetValue(a.gv.꼭()).ToString();

                    // Three forms count as restricted: an exact match with a.gv.꼛(), or an
                    // uppercased match with a.gv.꽓() or a.gv.꼸().
                    isRestricted =
                            (value.Equals(a.gv.꼛())) ||
                            (value.ToUpper().Equals(a.gv.꽓())) ||
                            (value.ToUpper().Equals(a.gv.꼸()));
                }
                catch
                {
                    isRestricted = false;
                }
            }

            return isRestricted;
        }

        /// <summary>
        /// Gets the value that define if the execution threads should run in a single thread mode or
        /// if the jobs should be executed in a multithread environment.
        /// </summary>
        /// <param name="connection">Connection with database.</param>
        /// <returns>returns true if the single thread is enabled, and false if the multithread is enabled</returns>
        protected bool IsSingleThreadEnabled(MultiConexaoSybase connection)
        {
            // A new settings object and a fresh database read on every call. The method is
            // protected, so derived classes can reuse it.
            InteracaoBancoServico settings = new InteracaoBancoServico(connection);
            return settings.ModoMonoUsuario();
        }

        /// <summary>
        /// Get if web socket is enabled
        /// </summary>
        /// <returns>
        /// Return true if web socket  is enabled
        /// </returns>
        private bool IsWebSocketEnabled()
        {
            try
            {
                // Registry.GetValue returns null when the key is missing and the given default
                // when the value is missing. True only when the text equals a.gv.꼛().
                return Registry.GetValue(a.gv.꾆(), a.gv.꽁(), a.gv.꽳())?.ToString() == a.gv.꼛();
            }
            catch (Exception)
            {
                // Any exception while reading the registry is treated as disabled.
                return false;
            }
        }
    }
}
