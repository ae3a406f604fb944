/*
 * Runs a periodic order-completion cycle over a shared Sybase connection, and also samples the
 * process's threads and sends a machine-usage record. ExecucaoConclusaoPedidos.Executar wakes
 * every 60 s, reopens the connection if needed and keeps the ControleExecucaoPedidos thread alive.
 * When VerificadorPedidosPendentes reports pending work, it hands ProcessarPedido to
 * ProcessadorPedidosPendentes, which passes it to ProcessadorLotes. The control thread re-runs the
 * same pending check every 60 s and raises Interromper once nothing is pending, which makes
 * ProcessarPedido return false. MonitorThreads computes per-thread CPU share from two readings 500
 * ms apart, and ColetorUsoSistemaOperacional posts OS version and MAC as JSON at most once every
 * 30 days.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Comum;
using Monitoramento;
using Newtonsoft.Json;
using Recursos;
using Seguranca;
using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Management;
using System.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Rotinas
{
    /// <summary>
    /// Answers a yes/no question about pending orders with one query; shared by the coordinator and
    /// the control thread, so both use the same connection object.
    /// </summary>
    public class VerificadorPedidosPendentes
    {
        #region Atributos

        private readonly MultiConexaoSybase db;

        #endregion Atributos

        #region Construtor
        public VerificadorPedidosPendentes(MultiConexaoSybase db)
        {
            this.db = db;
        }
        #endregion Construtor

        #region Métodos Públicos

        /// <summary>
        /// Runs the pending-orders query and reads the first column of the first row as a count, so
        /// the query must return that count in that cell.
        /// </summary>
        public bool ExistemPedidosPendentes()
        {
            ODBCManager odbcManager = new ODBCManager
            {
                TableName = Textos.TabelaPedidosPendentes(),
                CommandModel = Textos.ConsultaPedidosPendentes()
            };

            DataTable dtb = db.GetDataTable(odbcManager);

            // An empty result counts as "nothing pending" rather than an error.
            if (dtb.Rows.Count == 0) return false;

            // Example: a cell holding 3 gives true and a cell holding 0 gives false; a DBNull in
            // that cell makes Convert.ToInt32 throw, and the exception goes to the caller.
            return Convert.ToInt32(dtb.Rows[0][0]) > 0;
        }

        #endregion Métodos Públicos
    }

    /// <summary>
    /// Builds the processing query and delegates the per-item loop to ProcessadorLotes, passing
    /// along the caller's callback and cancellation token.
    /// </summary>
    public class ProcessadorPedidosPendentes
    {
        #region Atributos

        /// <summary>
        /// Formatted into the query text as its {0} argument; what it limits depends on that query.
        /// </summary>
        protected const Int32 QuantidadeRegistros = 1000;
        private readonly MultiConexaoSybase db;

        #endregion Atributos

        #region Construtor
        public ProcessadorPedidosPendentes(MultiConexaoSybase db)
        {
            this.db = db;
        }
        #endregion Construtor

        #region Métodos Públicos

        /// <summary>
        /// processaDados receives an Int32 id per item; ExecucaoConclusaoPedidos passes
        /// ProcessarPedido, which returns false when the run must stop.
        /// </summary>
        public void Processar(Func<Int32, bool> processaDados, CancellationToken token)
        {
            // Returns before building or sending the query when cancellation was already
            // requested.
            if (token.IsCancellationRequested)
                return;

            var odbcManager = new ODBCManager
            {
                TableName = Textos.TabelaProcessamentoPedidos(),
                CommandModel = String.Format(Textos.ConsultaProcessamentoPedidos(), QuantidadeRegistros)
            };


            // Any exception from ProcessadorLotes, including OperationCanceledException, reaches
            // ExecucaoConclusaoPedidos.Executar, which catches both kinds.
            ProcessadorLotes.Processar(db, odbcManager, token, processaDados);
        }

        #endregion Métodos Públicos
    }

    /// <summary>
    /// Watchdog that runs on its own thread and tells the coordinator, through three flags, whether
    /// pending orders still exist; the coordinator reads and writes these flags from another
    /// thread.
    /// </summary>
    public class ControleExecucaoPedidos
    {
        #region Atributos
        /// <summary>
        /// Milliseconds slept before each check, so the first check happens one minute after the
        /// thread starts.
        /// </summary>
        private const int IntervaloVerificacao = 60000;
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly MultiConexaoSybase db;
        private readonly VerificadorPedidosPendentes verificador;

        private const string NomeThread = "Thread Controle de Execução da Conclusão de Pedidos GarveLia";

        /// <summary>
        /// Set true by the watchdog when a check finds no pending orders; ProcessarPedido reads it
        /// to stop processing.
        /// </summary>
        private Boolean interromper;
        /// <summary>
        /// Set by the coordinator to pause checks while it starts a run.
        /// </summary>
        private Boolean suspenderVerificacao;
        /// <summary>
        /// False only while a check query is in progress or before the first loop pass; the
        /// coordinator waits on it.
        /// </summary>
        private Boolean verificacaoLivre;


        #endregion Atributos

        #region Construtor
        public ControleExecucaoPedidos(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase db, VerificadorPedidosPendentes pedidoAnEstCritica)
        {
            this.cancellationTokenSource = cancellationTokenSource;

            this.db = db;
            verificador = pedidoAnEstCritica;
        }
        #endregion Construtor

        #region Métodos Públicos
        /// <summary>
        /// Returns a fresh Thread each call because a stopped Thread object cannot be started
        /// again; GarantirThreadControle relies on this.
        /// </summary>
        public Thread CriarThread()
        {
            return new Thread(Executar)
            {
                Name = Textos.NomeThreadControle()
            };
        }

        public Boolean Interromper { get => interromper; set => interromper = value; }
        public Boolean SuspenderVerificacao { get => suspenderVerificacao; set => suspenderVerificacao = value; }
        public Boolean VerificacaoLivre { get => verificacaoLivre; private set => verificacaoLivre = value; }

        /// <summary>
        /// Loop body run by the watchdog thread until the shared token source is cancelled.
        /// </summary>
        public void Executar()
        {
            // Any exception, such as a failed query, ends the loop and the thread silently; the
            // coordinator then sees the Stopped state and starts a new one.
            try
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {

                    Thread.Sleep(IntervaloVerificacao);

                    // While suspended, no query is sent and the thread reports itself free, which
                    // releases the coordinator's wait.
                    if (SuspenderVerificacao)
                    {
                        VerificacaoLivre = true;
                        continue;
                    }

                    // Marks the check as busy so the coordinator does not begin a run in the
                    // middle of it.
                    VerificacaoLivre = false;

                    // Both branches set VerificacaoLivre back to true; only Interromper differs,
                    // true when nothing is pending and false otherwise.
                    if (!verificador.ExistemPedidosPendentes())
                    {
                        VerificacaoLivre = true;
                        Interromper = true;
                    }
                    else
                    {
                        VerificacaoLivre = true;
                        Interromper = false;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion Métodos Públicos
    }

    /// <summary>
    /// Coordinator: owns the connection, the checker, the processor and the watchdog, and drives
    /// one processing cycle per minute.
    /// </summary>
    public class ExecucaoConclusaoPedidos
    {
        #region Atributos
        /// <summary>
        /// Sleep at the top of each cycle, so the first cycle begins one minute after Executar is
        /// called.
        /// </summary>
        private const int IntervaloExecucao = 60000;

        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly MultiConexaoSybase db;
        /// <summary>
        /// When false, Executar leaves its loop after the first cycle that reaches the end of the
        /// loop body; cycles that skip ahead with continue do not count.
        /// </summary>
        private readonly Boolean keepRecursionMode;
        private readonly VerificadorPedidosPendentes verificador;
        private readonly ProcessadorPedidosPendentes processador;
        private readonly ControleExecucaoPedidos controle;
        /// <summary>
        /// Not readonly because GarantirThreadControle replaces it with a new thread after the old
        /// one stops.
        /// </summary>
        private Thread threadControle;

        #endregion Atributos

        #region Construtor
        /// <summary>
        /// When no connection is given, one is built from the DSN, credentials and application
        /// name; the watchdog thread is created here but only started by GarantirThreadControle.
        /// </summary>
        public ExecucaoConclusaoPedidos(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase db = null, Boolean keepRecursionMode = true)
        {
            // Process-wide Debug setting, not limited to this instance.
            Debug.AutoFlush = true;
            this.cancellationTokenSource = cancellationTokenSource;
            this.db = db ?? new MultiConexaoSybase(new ConnectionString(ParametrosConexao.Dsn(), Credenciais.BancoDados.Usuario(), Credenciais.BancoDados.Senha(), Textos.NomeAplicacao()));
            this.keepRecursionMode = keepRecursionMode;

            verificador = new VerificadorPedidosPendentes(this.db);
            processador = new ProcessadorPedidosPendentes(this.db);
            controle = new ControleExecucaoPedidos(this.cancellationTokenSource, this.db, verificador);
            // Three helpers and the watchdog share this.db, so they all work on the same
            // connection.
            threadControle = controle.CriarThread();
        }
        #endregion Construtor
        #region Métodos Privados
        /// <summary>
        /// The bool result is ignored by the callers shown; a failure leaves the connection closed,
        /// and the next cycle tries again.
        /// </summary>
        private Boolean Conectar()
        {
            try
            {
                db.Conectar();
                // Applied only after a successful Conectar, so a failed connection leaves the flag
                // unchanged.
                db.IsDataCenter = Geral.IsDataCenter;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Swallows the disconnect error so the cancellation callback never throws.
        /// </summary>
        private Boolean Desconectar()
        {
            try
            {
                db.Desconectar();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Signature matches a thread-pool or timer callback; state is not read.
        /// </summary>
        public void Executar(Object state)
        {
            // EncerrarConexao runs when the token is cancelled, or at once if it already is; each
            // call to Executar adds another registration.
            cancellationTokenSource.Token.Register(EncerrarConexao);
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {

                // Cancellation requested during this sleep is seen only when it ends, at the next
                // loop test or at the token checks inside the cycle.
                Thread.Sleep(IntervaloExecucao);
                try
                {

                    //Valida Conexão para o DB
                    if (!db.IsConexaoAberta())
                        Conectar();

                    //Valida devidamente se a Thread está em execução.
                    GarantirThreadControle();

                    // No pending orders skips the rest of the cycle, including the
                    // keepRecursionMode exit, so a one-shot run keeps waiting until work appears.
                    if (!verificador.ExistemPedidosPendentes())
                        continue;

                    // Handshake: ask the watchdog to pause, then wait until it is not in the
                    // middle of a query. Because VerificacaoLivre stays true after each finished
                    // check, the wait usually ends at once, and it lasts longer only while a query
                    // is running or before the first check.
                    controle.SuspenderVerificacao = true;

                    // Polls once per second; there is no timeout, so a watchdog stuck in a query
                    // keeps this loop waiting.
                    while (!controle.VerificacaoLivre)
                    {
                        Thread.Sleep(1000);
                    }


                    Geral.GravarLog(Textos.MensagemInicio(), Thread.CurrentThread.Name, Textos.EtapaInicio(), Textos.CategoriaLogPedidos(), db);
                    // Clears the pause and any earlier "nothing pending" result so a stale
                    // Interromper does not stop the new run at its first item.
                    controle.SuspenderVerificacao = false;
                    controle.Interromper = false;

                    // Runs on this thread; ProcessarPedido is called back for each item the batch
                    // processor hands over.
                    processador.Processar(ProcessarPedido, cancellationTokenSource.Token);

                    // An interrupted or cancelled run skips the end log and also the
                    // keepRecursionMode exit.
                    if (controle.Interromper || cancellationTokenSource.IsCancellationRequested)
                        continue;

                    Geral.GravarLog(Textos.MensagemFim(), Thread.CurrentThread.Name, Textos.EtapaFim(), Textos.CategoriaLogPedidos(), db);

                }
                catch (System.OperationCanceledException)
                {
                    // Logs and then falls through to the keepRecursionMode check; the while test
                    // ends the loop because the token is cancelled.
                    Geral.GravarLog(Textos.MensagemCancelamento(), Thread.CurrentThread.Name, Textos.EtapaCancelamento(), Textos.CategoriaLogPedidos(), db);
                }
                catch (Exception ex)
                {
                    // Logs and starts the next cycle; errors never end the loop, even in one-shot
                    // mode.
                    RegistrarErro(ex);
                    continue;
                }

                //Não mantêm a recursividade infinita, e por consequência a thread, que deve iniciar do zero no próximo ciclo de execução.
                if (!keepRecursionMode)
                    break;
            }
        }

        /// <summary>
        /// Logs each item id, then returns false when the watchdog found no pending orders or
        /// cancellation was requested, and true otherwise.
        /// </summary>
        private Boolean ProcessarPedido(Int32 id_processo)
        {
            Geral.GravarLog(String.Format(Textos.MensagemProcessandoItem(), id_processo), Thread.CurrentThread.Name, Textos.EtapaProcessandoItem(), Textos.CategoriaLogPedidos(), db);

            // This is the only point where the watchdog's result can stop a run that is already
            // going.
            if (controle.Interromper || cancellationTokenSource.IsCancellationRequested)
            {
                Geral.GravarLog(Textos.MensagemCancelamento(), Thread.CurrentThread.Name, Textos.EtapaInterrupcao(), Textos.CategoriaLogPedidos(), db);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps exactly one live watchdog: starts the first thread and replaces one that has
        /// ended.
        /// </summary>
        private void GarantirThreadControle()
        {
            // A watchdog in Thread.Sleep is in WaitSleepJoin, not Running, so this branch is
            // entered on most cycles and the inner checks leave that thread as it is.
            if (threadControle.ThreadState != System.Threading.ThreadState.Running)
            {
                if (threadControle.ThreadState == System.Threading.ThreadState.Unstarted)
                {
                    threadControle.Start();
                }

                // A thread ended by its swallowed exception or by cancellation is replaced; after
                // cancellation the new thread exits at its first loop test.
                if (threadControle.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    threadControle = controle.CriarThread();
                    threadControle.Start();
                }
            }

        }

        /// <summary>
        /// Failure to write the log is swallowed so error handling cannot break the cycle loop.
        /// </summary>
        private void RegistrarErro(Exception ex)
        {
            try
            {
                Geral.GravarLog(Textos.MensagemErro() + Environment.NewLine
                    + ex.Message + Environment.NewLine + ex.StackTrace, Thread.CurrentThread.Name, Textos.EtapaErro(), Textos.CategoriaLogPedidos(), db);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the connection first if it is closed, so Desconectar is always called on an open
        /// connection; any error is dropped because this runs from the cancellation callback.
        /// </summary>
        private void EncerrarConexao()
        {
            try
            {
                if (!db.IsConexaoAberta())
                    Conectar();

                if (db.IsConexaoAberta())
                    Desconectar();
            }
            catch (Exception)
            {
            }
        }
        #endregion Métodos Privados
    }
    /// <summary>
    /// Builds a point-in-time report of this process's threads, CPU and memory, and writes it to
    /// the log.
    /// </summary>
    public class MonitorThreads
    {
        #region Constantes
        /// <summary>
        /// Length of the window in ms; a longer window smooths the percentage but blocks the caller
        /// longer.
        /// </summary>
        private const int IntervaloLeituras = 500; // Intervalo entre as duas leituras de tempo de processador

        #endregion Constantes

        #region Campos Privados
        private NomesThreads _nomesThreads;
        #endregion Campos Privados

        #region Construtor
        public MonitorThreads(NomesThreads nomesThreads)
        {
            _nomesThreads = nomesThreads;
        }
        #endregion Construtor

        #region Métodos Públicos

        /// <summary>
        /// Blocks for about 500 ms: reads every thread's CPU time, sleeps, refreshes and reads
        /// again, then turns each difference into a share of all cores.
        /// </summary>
        public SnapshotThreads ColetarSnapshot()
        {
            Process processo = Process.GetCurrentProcess();

            // Leitura inicial de todas as threads
            var temposIniciais = LerTemposProcessador(processo);
            // Elapsed time uses UtcNow, so changes to the local time offset do not alter the
            // measured window.
            DateTime dtc = DateTime.UtcNow;

            System.Threading.Thread.Sleep(IntervaloLeituras);

            // Refresh discards the Process object's cached data so processo.Threads below reflects
            // the threads after the sleep.
            processo.Refresh();
            LerTemposProcessador(processo);

            double segundosDecorridos = (DateTime.UtcNow - dtc).TotalSeconds;
            // Dividing by the core count puts the percentage on a scale of the whole machine, so a
            // thread using one core fully on 8 cores shows about 12.5.
            int nucleos = Environment.ProcessorCount;

            var threads = new List<InfoThread>();
            foreach (ProcessThread threadProcesso in processo.Threads)
            {
                try
                {
                    // A thread created during the window has no first reading and gets zero, so
                    // all its CPU time counts toward this window.
                    TimeSpan t0 = temposIniciais.ContainsKey(threadProcesso.Id) ? temposIniciais[threadProcesso.Id] : TimeSpan.Zero;
                    TimeSpan t1 = TimeSpan.Zero;
                    // A thread that exited after the refresh keeps t1 at zero.
                    try
                    {
                        t1 = threadProcesso.TotalProcessorTime;
                    }
                    catch
                    {
                        // thread terminou entre as duas leituras — ignora
                    }
                    double cpuMs = (t1 - t0).TotalMilliseconds;
                    // Example: 250 ms of CPU over 0.5 s on 4 cores gives 250 / (0.5 × 1000 × 4) ×
                    // 100 = 12.5; a zero window yields 0 instead of dividing by zero.
                    double cpuPorcentagem = segundosDecorridos > 0 ? cpuMs / (segundosDecorridos * 1000 * nucleos) * 100 : 0;

                    threads.Add(new InfoThread
                    {
                        IdOsThread = threadProcesso.Id,
                        Estado = threadProcesso.ThreadState.ToString(),
                        CpuAcumuladoMs = (long)t1.TotalMilliseconds,
                        CpuPorcentagem = Math.Round(cpuPorcentagem, 2),
                        PrioridadeBase = threadProcesso.BasePriority,
                    });
                }
                catch
                {
                    // thread foi encerrada durante a coleta — ignora
                }
            }

            // Bytes are converted to MB by two divisions by 1024 and rounded to 2 places, so
            // 157286400 bytes becomes 150.
            return new SnapshotThreads
            {
                DataHoraColeta = DateTime.Now.ToString(Textos.FormatoDataHora()),
                TotalThreads = threads.Count,
                NucleosCpu = nucleos,
                MemoriaWorkingSetMb = Math.Round(processo.WorkingSet64 / 1024.0 / 1024.0, 2),
                MemoriaPrivadaMb = Math.Round(processo.PrivateMemorySize64 / 1024.0 / 1024.0, 2),
                Threads = threads,
                Objeto = Textos.ObjetoMonitoramentoThreads(),
                Funcionalidade = Textos.FuncionalidadeMonitoramentoThreads()
            };
        }

        /// <summary>
        /// Formats the snapshot as text with the Textos templates and logs it without a connection;
        /// a failure is logged rather than thrown.
        /// </summary>
        public void RegistrarSnapshot()
        {
            try
            {
                var snapshot = ColetarSnapshot();

                var relatorio = new System.Text.StringBuilder();
                relatorio.AppendLine(Textos.CabecalhoRelatorioThreads());
                relatorio.AppendLine(Textos.RotuloDataHoraColeta() + snapshot.DataHoraColeta);
                relatorio.AppendLine(String.Format(Textos.FormatoResumoThreads(), snapshot.TotalThreads, snapshot.NucleosCpu));
                relatorio.AppendLine(String.Format(Textos.FormatoResumoMemoria(), snapshot.MemoriaWorkingSetMb, snapshot.MemoriaPrivadaMb));
                relatorio.AppendLine(Textos.CabecalhoColunasThreads());

                // Each line shows the thread name that NomesThreads gives for the OS thread id,
                // not a managed thread name.
                foreach (var t in snapshot.Threads)
                    relatorio.AppendLine(String.Format(Textos.FormatoLinhaThread(),
                                        _nomesThreads.ObterNome(t.IdOsThread),
                                        t.Estado,
                                        t.CpuPorcentagem,
                                        t.CpuAcumuladoMs,
                                        t.PrioridadeBase));

                Geral.GravarLog(relatorio.ToString(), Thread.CurrentThread.Name, Textos.EtapaRelatorioThreads(), Textos.ValorPadrao(), null);
            }
            catch (Exception ex)
            {
                Geral.GravarLog(Textos.MensagemErroRelatorioThreads() + ex.Message, Thread.CurrentThread.Name, Textos.EtapaErroRelatorioThreads(), Textos.CategoriaLogErro(), null);
            }
        }

        /// <summary>
        /// Maps OS thread id to CPU time accumulated so far; threads whose time can't be read are
        /// left out of the map.
        /// </summary>
        private static Dictionary<int, TimeSpan> LerTemposProcessador(Process processo)
        {
            var map = new Dictionary<int, TimeSpan>();
            foreach (ProcessThread t in processo.Threads)
            {
                try
                {
                    // The indexer overwrites instead of throwing if an id appears twice.
                    map[t.Id] = t.TotalProcessorTime;
                }
                catch { }
            }

            return map;
        }

        #endregion Métodos Públicos
    }
    #region DTOs
    /// <summary>
    /// Snapshot payload; the JsonProperty names set the keys Newtonsoft emits when this object is
    /// serialized.
    /// </summary>
    public class SnapshotThreads
    {
        [JsonProperty("data_hora_coleta")]
        public String DataHoraColeta { get; set; }

        [JsonProperty("total_threads")]
        public Int32 TotalThreads { get; set; }

        [JsonProperty("nucleos_cpu")]
        public Int32 NucleosCpu { get; set; }

        [JsonProperty("memoria_working_set_mb")]
        public Double MemoriaWorkingSetMb { get; set; }  // consumo atual de RAM total do processo

        [JsonProperty("memoria_privada_mb")]
        public Double MemoriaPrivadaMb { get; set; }  // memória privada do processo

        [JsonProperty("threads")]
        public List<InfoThread> Threads { get; set; }

        [JsonProperty("objeto")]
        public String Objeto { get; set; }

        [JsonProperty("funcionalidade")]
        public String Funcionalidade { get; set; }
    }

    /// <summary>
    /// One row per OS thread; CpuPorcentagem is the share of all cores over the sampling window,
    /// rounded to 2 places.
    /// </summary>
    public class InfoThread
    {
        [JsonProperty("id_os_thread")]
        public Int32 IdOsThread { get; set; }

        [JsonProperty("estado")]
        public String Estado { get; set; }

        [JsonProperty("cpu_acumulado_ms")]
        public Int64 CpuAcumuladoMs { get; set; }  // tempo real em ms que a CPU trabalhou nesta thread

        [JsonProperty("cpu_porcentagem")]
        public Double CpuPorcentagem { get; set; }

        [JsonProperty("prioridade_base")]
        public Int32 PrioridadeBase { get; set; }
    }
    #endregion

    /// <summary>
    /// Sends the OS version and a MAC address to the database at most once per 30 days, recording
    /// the send date in a control table.
    /// </summary>
    public class ColetorUsoSistemaOperacional
    {
        #region Atributo 
        private MultiConexaoSybase db;
        #endregion

        #region Get;Set
        public MultiConexaoSybase DB { get => db; set => db = value; }
        #endregion 

        #region Construtor
        public ColetorUsoSistemaOperacional(MultiConexaoSybase db)
        {
            this.DB = db;
        }
        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Call order matters: gate on the last date, build and send the payload, then record the
        /// date. Every failure is swallowed.
        /// </summary>
        public void Coletar()
        {
            try
            {
                // If the query in DeveColetar fails, it answers true, so a database error leads to
                // sending rather than skipping.
                if (!DeveColetar())
                    return;

                string versaoSo = ObterVersaoSo();
                string macAddress = ObterMacAddress();

                var post = new DadosUsoSistemaOperacional
                {
                    VersaoSo = versaoSo,
                    MacAddress = macAddress,
                    DataHoraColeta = DateTime.Now.ToString(Textos.FormatoDataHora()),
                    Funcionalidade = Textos.FuncionalidadeUsoSo(),
                    Objeto = Textos.ObjetoUsoSo()
                };

                // Serialized with the JsonProperty names of DadosUsoSistemaOperacional.
                string conteudo = Newtonsoft.Json.JsonConvert.SerializeObject(post);

                ODBCManager odbcManager = new ODBCManager()
                {
                    TableName = Textos.TabelaEnvioUsoSo(),
                    CommandModel = Textos.ComandoEnvioUsoSo()
                };

                // The command receives two named arguments: a fixed send type and the JSON text.
                odbcManager.AddArgumentsValue(Textos.ParametroTipoEnvio(), Textos.TipoEnvioUsoSo());
                odbcManager.AddArgumentsValue(Textos.ParametroConteudoEnvio(), conteudo);

                DB.ExecuteCommand(odbcManager);

                // Reached only after ExecuteCommand succeeds, so a failed send leaves the date
                // unchanged and the next call tries again.
                RegistrarColeta();
            }
            catch { }
        }

        /// <summary>
        /// Reads name, version and build from a chain of registry subkeys; the text returned is a
        /// readable fallback or error string, never an exception.
        /// </summary>
        private string ObterVersaoSo()
        {
            try
            {
                // Each null-conditional step stops the chain when a subkey is missing, which ends
                // in the null check below.
                using (var key = Microsoft.Win32.Registry.LocalMachine
                    ?.OpenSubKey(Textos.SubchaveRegistroSo1())
                    ?.OpenSubKey(Textos.SubchaveRegistroSo2())
                    ?.OpenSubKey(Textos.SubchaveRegistroSo3())
                    ?.OpenSubKey(Textos.SubchaveRegistroSo4()))
                {
                    if (key == null)
                        return Textos.VersaoSoDesconhecida();

                    string nomeSo = key.GetValue(Textos.ValorRegistroNomeSo())?.ToString();
                    string versao = key.GetValue(Textos.ValorRegistroVersao())?.ToString();
                    string build = key.GetValue(Textos.ValorRegistroBuild())?.ToString();

                    // The name fragment is replaced only when the build parses as a number of at
                    // least 22000 and the name contains it; build "21999" or a non-numeric build
                    // leaves the name as read.
                    if (Int32.TryParse(build, out Int32 numeroBuild) && numeroBuild >= 22000 && nomeSo?.Contains(Textos.TrechoNomeSoSubstituido()) == true)
                        nomeSo = nomeSo.Replace(Textos.TrechoNomeSoSubstituido(), Textos.TrechoNomeSoCorrigido());

                    // An empty name gives the unknown text; a missing version or build is
                    // concatenated as an empty string.
                    return String.IsNullOrEmpty(nomeSo)
                        ? Textos.VersaoSoDesconhecida()
                        : Textos.PrefixoVersaoSo()
                            + nomeSo + Textos.SeparadorVersaoSo()
                            + versao + Textos.SeparadorBuildSo()
                            + build;
                }
            }
            catch (Exception ex)
            {
                return Textos.PrefixoErroVersaoSo() + ex.Message;
            }
        }

        /// <summary>
        /// Returns the first adapter from the WMI query that has a MAC, has a description and
        /// passes EhAdaptadorValido, so the result follows WMI's enumeration order.
        /// </summary>
        private string ObterMacAddress()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(Textos.ConsultaWmiAdaptadores()))
                {
                    foreach (ManagementObject adaptador in searcher.Get())
                    {
                        string mac = adaptador[Textos.PropriedadeMac()]?.ToString();
                        string descricao = adaptador[Textos.PropriedadeDescricaoAdaptador()]?.ToString();
                        string tipo = adaptador[Textos.PropriedadeTipoAdaptador()]?.ToString();

                        // Adapters without a MAC or description are skipped before the filter,
                        // which also keeps descricao non-null for ToLower.
                        if (!String.IsNullOrEmpty(mac) &&
                            !String.IsNullOrEmpty(descricao) &&
                            EhAdaptadorValido(descricao, tipo))
                        {
                            // Separators are swapped and letters upper-cased so the same adapter
                            // always gives the same text.
                            mac = mac
                                .Replace(Textos.SeparadorMacOriginal(), Textos.SeparadorMacNovo())
                                .ToUpper();
                            return Textos.PrefixoMac() + mac;
                        }
                    }
                }

                // Reached when no adapter qualifies, including when the query returns none.
                return Textos.MacNaoEncontrado();
            }
            catch (Exception ex)
            {
                return Textos.PrefixoErroMac() + ex.Message;
            }
        }

        /// <summary>
        /// Exclusions are checked before acceptance, so an adapter matching both lists is rejected.
        /// </summary>
        private Boolean EhAdaptadorValido(string descricao, string tipo)
        {
            // The input is lower-cased, so every Textos fragment compared below must be lower case
            // to match.
            string descricaoMinuscula = descricao.ToLower();
            // A null type falls back to ValorPadrao, so the check then depends on what that value
            // contains.
            string tipoMinusculo = tipo?.ToLower() ?? Textos.ValorPadrao();

            // Exclusões explícitas
            if (descricaoMinuscula.Contains(Textos.AdaptadorExcluido1()) ||
                descricaoMinuscula.Contains(Textos.AdaptadorExcluido2()) ||
                descricaoMinuscula.Contains(Textos.AdaptadorExcluido3()) ||
                descricaoMinuscula.Contains(Textos.AdaptadorExcluido4()) ||
                descricaoMinuscula.Contains(Textos.AdaptadorExcluido5()) ||
                tipoMinusculo.Contains(Textos.TipoAdaptadorExcluido()))
                return false;

            // Only types containing one of two accepted fragments pass.
            return tipoMinusculo.Contains(Textos.TipoAdaptadorAceito1()) ||
                   tipoMinusculo.Contains(Textos.TipoAdaptadorAceito2());
        }

        /// <summary>
        /// Returns true when no row exists, when the stored date can't be parsed, when the query
        /// throws, or when at least 30 days have passed.
        /// </summary>
        private Boolean DeveColetar()
        {
            try
            {
                string consulta = Textos.ConsultaUltimaColeta();

                ODBCManager odbcManager = new ODBCManager()
                {
                    CommandModel = consulta,
                    TableName = Textos.TabelaControleColeta()
                };
                odbcManager.AddArgumentsValue(Textos.ParametroModuloColeta(), Textos.ValorModuloColeta());
                odbcManager.AddArgumentsValue(Textos.ParametroItemColeta(), Textos.ValorItemColeta());

                using (DataTable dtb = DB.GetDataTable(odbcManager))
                {
                    if (dtb.Rows.Count == 0)
                        return true;

                    // DateTime.TryParse uses the current culture, so the text written by
                    // RegistrarColeta must parse under that culture or every call will send.
                    if (DateTime.TryParse(
                            dtb.Rows[0][Textos.ColunaDataUltimaColeta()].ToString(), out DateTime ultimaColeta))
                    {
                        // Compares local times: 29.5 days gives false and 30.0 days gives true.
                        return (DateTime.Now - ultimaColeta).TotalDays >= 30;
                    }

                    return true;
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Updates the date if a control row for this module and item already exists, and otherwise
        /// inserts one; errors are swallowed.
        /// </summary>
        private void RegistrarColeta()
        {
            try
            {
                string dataHora = DateTime.Now.ToString(Textos.FormatoDataHora());
                string consulta = Textos.ConsultaRegistroColeta();

                ODBCManager odbcManager = new ODBCManager()
                {
                    CommandModel = consulta,
                    TableName = Textos.TabelaControleColeta()
                };

                odbcManager.AddArgumentsValue(Textos.ParametroModuloColeta(), Textos.ValorModuloColeta());
                odbcManager.AddArgumentsValue(Textos.ParametroItemColeta(), Textos.ValorItemColeta());

                // Only the row count is used to choose update or insert.
                using (DataTable dtb = DB.GetDataTable(odbcManager))
                {
                    if (dtb.Rows.Count > 0)
                    {
                        string comandoAtualizar = Textos.ComandoAtualizarColeta();

                        ODBCManager atualizacao = new ODBCManager()
                        {
                            CommandModel = comandoAtualizar,
                            TableName = Textos.TabelaControleColeta()
                        };

                        atualizacao.AddArgumentsValue(Textos.ColunaDataUltimaColeta(), dataHora);
                        atualizacao.AddArgumentsValue(Textos.ParametroModuloColeta(), Textos.ValorModuloColeta());
                        atualizacao.AddArgumentsValue(Textos.ParametroItemColeta(), Textos.ValorItemColeta());

                        DB.ExecuteCommand(atualizacao);
                    }
                    else
                    {
                        string comandoInserir = Textos.ComandoInserirColeta();

                        ODBCManager insercao = new ODBCManager()
                        {
                            CommandModel = comandoInserir,
                            TableName = Textos.TabelaControleColeta()
                        };

                        insercao.AddArgumentsValue(Textos.ParametroModuloColeta(), Textos.ValorModuloColeta());
                        insercao.AddArgumentsValue(Textos.ParametroItemColeta(), Textos.ValorItemColeta());
                        insercao.AddArgumentsValue(Textos.ColunaDataUltimaColeta(), dataHora);
                        // A new row gets ValorPadrao as its observation.
                        insercao.AddArgumentsValue(Textos.ParametroObservacaoColeta(), Textos.ValorPadrao());

                        DB.ExecuteCommand(insercao);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion Métodos Públicos
    }

    /// <summary>
    /// JSON payload sent by Coletar; each field starts as ValorPadrao, so an unset property is
    /// serialized as that value and not as null.
    /// </summary>
    public class DadosUsoSistemaOperacional
    {
        #region Atributos

        private String versaoSo = Textos.ValorPadrao();
        private String macAddress = Textos.ValorPadrao();
        private String dataHoraColeta = Textos.ValorPadrao();
        private String objeto = Textos.ValorPadrao();
        private String funcionalidade = Textos.ValorPadrao();

        #endregion Atributos

        #region Propriedades
        [JsonProperty("versao_so")]
        public String VersaoSo
        {
            get { return versaoSo; }
            set { versaoSo = value; }
        }

        /// <summary>
        /// The key is emitted exactly as spelled here, and the receiver sees that key.
        /// </summary>
        [JsonProperty("mac_adress")]
        public String MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; }
        }

        [JsonProperty("data_hora_coleta")]
        public String DataHoraColeta
        {
            get { return dataHoraColeta; }
            set { dataHoraColeta = value; }
        }

        [JsonProperty("objeto")]
        public String Objeto
        {
            get { return objeto; }
            set { objeto = value; }
        }

        [JsonProperty("funcionalidade")]
        public String Funcionalidade
        {
            get { return funcionalidade; }
            set { funcionalidade = value; }
        }
        #endregion
    }
}
