/*
 * Runs a database health check on a fixed schedule and turns the results into alert and recovery
 * events. Each check runs on its own long-running task, so a hung database call can't block the
 * loop. A check that hangs too long is abandoned and the monitor moves to a new probe. Failures
 * and successes are counted so that an event is sent only after three in a row. A send that hasn't
 * finished in time is parked, and its result is applied at the start of the next cycle.
 */
using atendimento;
using Newtonsoft.Json;
using System;
using System.Data.Odbc;
using System.Threading;
using System.Threading.Tasks;
using 꽫;
using SybaseDatabaseProbe = BancoDados.MonitorSessaoBanco;

namespace TrayDorleVex
{
	/// <summary>
	/// The check loop, the check tasks and the pending send share this instance's fields without
	/// locks. Only the abandoned-check counter is changed with Interlocked, and only the stop flag
	/// is volatile.
	/// </summary>
	public class DatabaseHealthMonitor
	{
		public DatabaseHealthMonitor(CancellationTokenSource cancellation)
		{
			this.cancellation = cancellation;
			this.probe = DatabaseHealthMonitor.CreateProbe();
		}

		/// <summary>
		/// Builds a new Sybase probe for the service's connection name. Host name, version and
		/// service name are passed as delegates, so they are read whenever the probe calls them
		/// rather than once here.
		/// </summary>
		private static DatabaseProbe CreateProbe()
		{
			ValueTuple<string, int> tuple = ServiceInstanceIdentity.Resolve(global::꽀.FonteDadosServico.NomeConexao());
			return new SybaseDatabaseProbe(global::꽀.FonteDadosServico.NomeConexao(), () => HostInfo.MachineName(), () => SybaseDatabaseProbe.ParaTextoSimples(HostInfo.Version()), tuple.Item1, tuple.Item2, () => SybaseDatabaseProbe.ParaTextoSimples(HostInfo.ServiceName()));
		}

		/// <summary>
		/// Runs the cycle check, wait, check until a stop is requested. An exception from one check
		/// is logged and the loop goes on. IsRunning is reset in the finally block even if the loop
		/// ends with an exception.
		/// </summary>
		private void RunLoop()
		{
			try
			{
				this.IsRunning = true;
				while (!this.stopRequested)
				{
					try
					{
						this.RunCheck();
						// The start message is logged only once, after the first check that throws
						// nothing.
						if (!this.startLogged)
						{
							DatabaseHealthMonitor.Log(Textos.MonitorStartedMessage, Textos.MonitorStartedSource, Textos.LevelInfo);
							this.startLogged = true;
						}
					}
					catch (Exception ex)
					{
						DatabaseHealthMonitor.Log(Textos.CheckFailedPrefix + ex.Message, Textos.CheckLoopSource, Textos.LevelError);
					}
					this.WaitNextCheck();
				}
			}
			finally
			{
				this.IsRunning = false;
			}
		}

		/// <summary>
		/// Applies any parked send result before the new check, so alert state is current before
		/// ProcessResult decides whether to report.
		/// </summary>
		internal void RunCheck()
		{
			this.ProcessPendingSend();
			DatabaseCheckResult result = this.CheckDatabase();
			this.ProcessResult(result.Estado, result.DuracaoMs, result.Erro, result.ConexoesAtivas, result.LocksBloqueantes);
		}

		/// <summary>
		/// A non-null runningCheck means an earlier check ran past its timeout. If that check has
		/// finished since, its late result is used instead of starting a new check.
		/// </summary>
		internal DatabaseCheckResult CheckDatabase()
		{
			if (this.runningCheck != null)
			{
				if (!this.runningCheck.IsCompleted)
				{
					return this.HandleRunningCheck();
				}
				return this.WaitForCheck(this.runningCheck);
			}
			else
			{
				// Example: with 2 abandoned checks still running and 1 pending close counted by
				// activeCheckCount, the total is 3, so no new check starts and the cycle is
				// reported as stuck.
				if (Volatile.Read(ref this.abandonedChecks) + this.activeCheckCount() >= 3)
				{
					return this.TooManyStuckChecks();
				}
				// Starting a check re-arms the stuck-limit event, so the next time the limit is
				// hit it is reported again.
				this.stuckLimitReported = false;
				// The counter starts at 5, so the first check is detailed (6 ≥ 5, then reset to
				// 0). Checks 2 to 5 count 1 to 4, and the 6th is detailed again.
				this.checksSinceDetailed++;
				bool detailed = this.checksSinceDetailed >= 5;
				if (detailed)
				{
					this.checksSinceDetailed = 0;
				}
				DatabaseProbe currentProbe = this.probe;
				this.checkStartedUtc = DateTime.UtcNow;
				// The probe is copied to a local first, so the task keeps using this probe even if
				// AbandonCheck replaces the field.
				this.runningCheck = Task.Factory.StartNew<DatabaseCheckResult>(() => currentProbe.꽀(detailed), TaskCreationOptions.LongRunning);
				return this.WaitForCheck(this.runningCheck);
			}
		}

		/// <summary>
		/// On timeout, runningCheck stays set so the next cycle can pick the task up. On completion
		/// or fault it is cleared.
		/// </summary>
		private DatabaseCheckResult WaitForCheck(Task<DatabaseCheckResult> check)
		{
			try
			{
				// Wait throws AggregateException if the task faulted. The inner exception becomes
				// the Indisponivel error.
				if (check.Wait(this.checkTimeout))
				{
					this.runningCheck = null;
					return check.Result;
				}
			}
			catch (AggregateException ex)
			{
				this.runningCheck = null;
				return new DatabaseCheckResult
				{
					Estado = EstadoBanco.Indisponivel,
					Erro = (ex.InnerException ?? ex)
				};
			}
			return this.TimedOutResult();
		}

		/// <summary>
		/// Example: a check that hangs is first seen timing out at about 15 s. Later cycles come
		/// about every 75 s (a 60 s wait plus a 15 s check), so the 5-minute limit is passed around
		/// the fifth later cycle, and the check is abandoned then.
		/// </summary>
		private DatabaseCheckResult HandleRunningCheck()
		{
			if (DateTime.UtcNow - this.checkStartedUtc > this.abandonAfter)
			{
				this.AbandonCheck();
			}
			return this.TimedOutResult();
		}

		/// <summary>
		/// The counter is decremented only when the abandoned task really ends. The continuation
		/// reads and handles any fault so it isn't left unobserved.
		/// </summary>
		private void AbandonCheck()
		{
			Task<DatabaseCheckResult> abandoned = this.runningCheck;
			DatabaseProbe abandonedProbe = this.probe;
			Interlocked.Increment(ref this.abandonedChecks);
			abandoned.ContinueWith(delegate(Task<DatabaseCheckResult> finished)
			{
				if (finished.IsFaulted)
				{
					AggregateException exception = finished.Exception;
					if (exception != null)
					{
						exception.Handle((Exception inner) => true);
					}
				}
				Interlocked.Decrement(ref this.abandonedChecks);
			}, TaskScheduler.Default);
			// The old probe's parameterless 꽀 is called on a pool thread, so this cycle doesn't
			// wait on it.
			Task.Run(delegate()
			{
				abandonedProbe.꽀();
			});
			this.probe = DatabaseHealthMonitor.CreateProbe();
			this.runningCheck = null;
		}

		/// <summary>
		/// The warning is logged on every stuck cycle, but the stuck-limit event is sent only until
		/// a send succeeds, either at once or later through ProcessPendingSend.
		/// </summary>
		private DatabaseCheckResult TooManyStuckChecks()
		{
			if (!this.stuckLimitReported)
			{
				this.stuckLimitReported = this.ReportStuckLimit();
			}
			string message = string.Format(Textos.StuckChecksFormat, 3);
			DatabaseHealthMonitor.Log(message, Textos.StuckChecksSource, Textos.LevelWarning);
			return new DatabaseCheckResult
			{
				Estado = EstadoBanco.Travado,
				Erro = new InvalidOperationException(message)
			};
		}

		/// <summary>
		/// The duration is measured from when the check started, not from this cycle. A check seen
		/// again on a later cycle shows the whole time it has hung.
		/// </summary>
		private DatabaseCheckResult TimedOutResult()
		{
			TimeSpan timeSpan = DateTime.UtcNow - this.checkStartedUtc;
			return new DatabaseCheckResult
			{
				Estado = EstadoBanco.Travado,
				DuracaoMs = (long)timeSpan.TotalMilliseconds,
				Erro = new TimeoutException(string.Format(Textos.CheckTimeoutFormat, timeSpan.TotalSeconds))
			};
		}

		/// <summary>
		/// Lento counts as healthy. Recovery is reported after 3 healthy results in a row while an
		/// alert is active. Example: fail, fail, fail sends the alert on the third failure. If the
		/// send fails, consecutiveFailures stays at 3 or more, so each further failure tries again.
		/// </summary>
		internal void ProcessResult(EstadoBanco state, long durationMs, Exception error, int? activeConnections = null, int? blockingLocks = null)
		{
			if (state == EstadoBanco.Ok || state == EstadoBanco.Lento)
			{
				this.consecutiveFailures = 0;
				if (!this.alertActive)
				{
					this.consecutiveSuccesses = 0;
					return;
				}
				this.consecutiveSuccesses++;
				// If the recovery send fails, consecutiveSuccesses keeps climbing, and each later
				// success tries again.
				if (this.consecutiveSuccesses >= 3 && this.ReportState(Textos.ReasonRecovered, state, true, durationMs, null, false, activeConnections, blockingLocks))
				{
					this.alertActive = false;
					this.consecutiveSuccesses = 0;
					this.lastAlertUtc = DateTime.MinValue;
				}
				return;
			}
			else
			{
				this.consecutiveSuccesses = 0;
				// While an alert is active, failures within 24 h of the last alert are ignored
				// without counting. After 24 h, the counter is already at 3 or more, so the next
				// failure sends a persistent alert at once.
				if (this.alertActive && DateTime.UtcNow.Subtract(this.lastAlertUtc).TotalHours < 24.0)
				{
					return;
				}
				this.consecutiveFailures++;
				if (this.consecutiveFailures < 3)
				{
					return;
				}
				string reason = (state == EstadoBanco.Travado) ? Textos.ReasonLocked : Textos.ReasonUnavailable;
				if (this.ReportState(reason, state, false, durationMs, error, this.alertActive, activeConnections, blockingLocks))
				{
					this.alertActive = true;
					this.lastAlertUtc = DateTime.UtcNow;
					return;
				}
				return;
			}
		}

		/// <summary>
		/// DataHora uses local time, while the monitor's own timing uses UTC.
		/// </summary>
		internal DatabaseHealthEvent CreateEvent(string reason, bool connectivityOk, long durationMs, string errorDetails, bool persistent, string sqlState = null, int? nativeError = null, EstadoBanco state = EstadoBanco.Desconhecido, int? activeConnections = null, int? blockingLocks = null)
		{
			return new DatabaseHealthEvent
			{
				Motivo = reason,
				Estado = state.ToString(),
				Persistente = persistent,
				DataHora = DateTime.Now,
				Host = Environment.MachineName,
				Engine = global::꽀.FonteDadosServico.NomeConexao(),
				CodigoCliente = EnvironmentInfo.ClienteId,
				ConectividadeOk = connectivityOk,
				ConexoesAtivas = activeConnections,
				LocksBloqueantes = blockingLocks,
				DuracaoChecagemMs = durationMs,
				DetalhesErro = errorDetails,
				SqlState = sqlState,
				NativeError = nativeError
			};
		}

		/// <summary>
		/// Only a direct OdbcException is read, and only its first error. Any other exception, or
		/// none, gives (null, null).
		/// </summary>
		internal static ValueTuple<string, int?> GetOdbcError(Exception error)
		{
			OdbcException ex = error as OdbcException;
			if (((ex != null) ? ex.Errors : null) != null && ex.Errors.Count > 0)
			{
				OdbcError odbcError = ex.Errors[0];
				return new ValueTuple<string, int?>(odbcError.SQLState, new int?(odbcError.NativeError));
			}
			return new ValueTuple<string, int?>(null, null);
		}

		/// <summary>
		/// Returns true only if the event was serialized and sent within the timeout. Callers
		/// change alert state only on true.
		/// </summary>
		private bool ReportState(string reason, EstadoBanco state, bool connectivityOk, long durationMs, Exception error, bool persistent, int? activeConnections, int? blockingLocks)
		{
			string value;
			try
			{
				ValueTuple<string, int?> tuple = DatabaseHealthMonitor.GetOdbcError(error);
				string item = tuple.Item1;
				int? item2 = tuple.Item2;
				value = JsonConvert.SerializeObject(this.CreateEvent(reason, connectivityOk, durationMs, (error != null) ? error.Message : null, persistent, item, item2, state, activeConnections, blockingLocks));
			}
			catch (Exception ex)
			{
				DatabaseHealthMonitor.Log(Textos.SerializeFailedPrefix + ex.Message, Textos.ReportSource, Textos.LevelError);
				return false;
			}
			return this.SendEvent(value, Textos.AlertSource, Textos.AlertFailedPrefix, reason);
		}

		/// <summary>
		/// Only one send runs at a time. A new event is refused while the last send is running or
		/// while a parked result is still waiting to be handled.
		/// </summary>
		private bool SendEvent(string json, string source, string errorPrefix, string reason)
		{
			if (this.runningSend != null && !this.runningSend.IsCompleted)
			{
				return false;
			}
			if (this.pendingSend != null)
			{
				return false;
			}
			try
			{
				Task<ValueTuple<string, string>> task = Task.Factory.StartNew<ValueTuple<string, string>>(() => this.sendEvent(Textos.HealthEventName, null, json), TaskCreationOptions.LongRunning);
				this.runningSend = task;
				// On timeout, the task and its reason are parked. ProcessPendingSend applies the
				// state change later if the send succeeds.
				if (!task.Wait(this.sendTimeout))
				{
					this.pendingSend = task;
					this.pendingSendReason = reason;
					DatabaseHealthMonitor.Log(errorPrefix + string.Format(Textos.SendTimeoutFormat, this.sendTimeout.TotalSeconds), source, Textos.LevelError);
					return false;
				}
				// Item1 is the send status and Item2 its error text. Reading Result on a faulted
				// task throws, and the catch block below logs that.
				if (task.Result.Item1 == Textos.SendSuccessStatus)
				{
					return true;
				}
				DatabaseHealthMonitor.Log(errorPrefix + task.Result.Item2, source, Textos.LevelError);
				return false;
			}
			catch (Exception ex)
			{
				Exception innerException = ex.InnerException;
				DatabaseHealthMonitor.Log(errorPrefix + (((innerException != null) ? innerException.Message : null) ?? ex.Message), source, Textos.LevelError);
			}
			return false;
		}

		/// <summary>
		/// Matches the reason of the parked send to the state change that the immediate success
		/// path would have made. A failed parked send changes nothing, so later results lead to a
		/// new report attempt.
		/// </summary>
		internal void ProcessPendingSend()
		{
			Task<ValueTuple<string, string>> task = this.pendingSend;
			if (task == null || !task.IsCompleted)
			{
				return;
			}
			string reason = this.pendingSendReason;
			this.pendingSend = null;
			this.pendingSendReason = null;
			// Reading task.Exception marks a fault as observed.
			if (task.IsFaulted || task.IsCanceled || task.Result.Item1 != Textos.SendSuccessStatus)
			{
				AggregateException exception = task.Exception;
				return;
			}
			if (reason == Textos.ReasonRecovered)
			{
				this.alertActive = false;
				this.consecutiveSuccesses = 0;
				this.lastAlertUtc = DateTime.MinValue;
				return;
			}
			if (reason == Textos.ReasonStuckLimit)
			{
				this.stuckLimitReported = true;
				return;
			}
			if (reason == Textos.ReasonLocked || reason == Textos.ReasonUnavailable)
			{
				this.alertActive = true;
				this.lastAlertUtc = DateTime.UtcNow;
			}
		}

		private bool ReportStuckLimit()
		{
			try
			{
				DatabaseHealthEvent value = this.CreateEvent(Textos.ReasonStuckLimit, false, 0L, string.Format(Textos.StuckLimitDetailsFormat, 3), false, null, null, EstadoBanco.Travado, null, null);
				string json = JsonConvert.SerializeObject(value);
				return this.SendEvent(json, Textos.StuckLimitSource, Textos.StuckLimitFailedPrefix, Textos.ReasonStuckLimit);
			}
			catch (Exception ex)
			{
				DatabaseHealthMonitor.Log(Textos.StuckLimitFailedPrefix + ex.Message, Textos.StuckLimitSource, Textos.LevelError);
			}
			return false;
		}

		/// <summary>
		/// Writes to the service event log under the current thread's name.
		/// </summary>
		private static void Log(string message, string source, string level)
		{
			global::꽀.EventLogServico.IncluirLog(message, Thread.CurrentThread.Name, source, level, (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
		}

		/// <summary>
		/// Waits 60 s, or less if the token is cancelled. A cancelled token stops the loop.
		/// </summary>
		private void WaitNextCheck()
		{
			if (this.stopRequested)
			{
				return;
			}
			TimeSpan interval = TimeSpan.FromSeconds(60.0);
			if (this.cancellation.Token.WaitHandle.WaitOne(interval))
			{
				this.stopRequested = true;
			}
		}

		/// <summary>
		/// Stop only sets the flag, so a loop already waiting keeps waiting until the interval ends
		/// or the token is cancelled. Exceptions from the 꽀 call are swallowed.
		/// </summary>
		public void Stop()
		{
			this.stopRequested = true;
			DatabaseProbe currentProbe = this.probe;
			Task.Run(delegate()
			{
				try
				{
					currentProbe?.꽀();
				}
				catch
				{
				}
			});
		}

		/// <summary>
		/// Registers the thread's id and name with the passed ThreadNameRegistry, then runs the
		/// loop on the calling thread, which blocks until the loop ends.
		/// </summary>
		public void Start(object threadControl)
		{
			int value = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
			((global::꽷.ThreadNameRegistry)threadControl).TryRegister(value, Thread.CurrentThread.Name);
			this.stopRequested = false;
			this.RunLoop();
		}

		private const string ServiceName = "dominio-contabil-tm";

		private const int FailuresBeforeAlert = 3;

		private const int SuccessesBeforeRecovery = 3;

		private const int AlertRepeatHours = 24;

		private const int DetailedCheckInterval = 5;

		internal const int MaxStuckChecks = 3;

		/// <summary>
		/// These are the starting values for the per-instance timeouts below, which can be changed
		/// from inside the assembly.
		/// </summary>
		internal static readonly TimeSpan DefaultCheckTimeout = TimeSpan.FromSeconds(15.0);

		internal static readonly TimeSpan DefaultSendTimeout = TimeSpan.FromSeconds(10.0);

		internal static readonly TimeSpan DefaultAbandonAfter = TimeSpan.FromMinutes(5.0);

		internal TimeSpan checkTimeout = DatabaseHealthMonitor.DefaultCheckTimeout;

		internal TimeSpan sendTimeout = DatabaseHealthMonitor.DefaultSendTimeout;

		internal TimeSpan abandonAfter = DatabaseHealthMonitor.DefaultAbandonAfter;

		/// <summary>
		/// Counts abandoned check tasks that haven't ended yet. It is changed with Interlocked
		/// because continuations update it from pool threads.
		/// </summary>
		internal int abandonedChecks;

		internal bool stuckLimitReported;

		internal DatabaseProbe probe;

		internal int consecutiveFailures;

		internal int consecutiveSuccesses;

		internal bool alertActive;

		/// <summary>
		/// This count can be replaced, and it is added to abandonedChecks for the limit of 3.
		/// </summary>
		internal Func<int> activeCheckCount = () => SybaseDatabaseProbe.FechamentosPendentes;

		internal bool startLogged;

		private int checksSinceDetailed = 5;

		private Task<DatabaseCheckResult> runningCheck;

		private DateTime checkStartedUtc;

		private Task runningSend;

		/// <summary>
		/// A send that passed its timeout and whose outcome hasn't been applied yet. While it is
		/// set, no new event is sent.
		/// </summary>
		private Task<ValueTuple<string, string>> pendingSend;

		private string pendingSendReason;

		private readonly CancellationTokenSource cancellation;

		/// <summary>
		/// Volatile because Stop sets it from another thread while the loop reads it.
		/// </summary>
		private volatile bool stopRequested;

		/// <summary>
		/// The sender can be replaced. It takes the event name, a code (always null here) and the
		/// JSON, and returns (status, error text).
		/// </summary>
		internal Func<string, string, string, ValueTuple<string, string>> sendEvent = (string name, string code, string content) => MonitoramentoDorleVex.EscreverSistema(name, code, content);

		public bool IsRunning { get; private set; }

		/// <summary>
		/// MinValue makes the 24-hour comparison pass at once after a recovery.
		/// </summary>
		internal DateTime lastAlertUtc = DateTime.MinValue;
	}

	/// <summary>
	/// The JSON payload sent for each health event. JsonProperty gives the snake_case field names.
	/// </summary>
	internal class DatabaseHealthEvent
	{
		public DatabaseHealthEvent()
		{
		}

		private bool persistente;

		private DateTime dataHora;

		private int codigoCliente;

		private bool conectividadeOk;

		private int? conexoesAtivas;

		private int? locksBloqueantes;

		private long duracaoChecagemMs;

		private string detalhesErro;

		private string sqlState;

		private int? nativeError;

		/// <summary>
		/// The string fields start with default text, so an event built without them still
		/// serializes values.
		/// </summary>
		private string funcionalidade = Textos.HealthFeatureName;

		private string motivo = Textos.DefaultFieldValue;

		private string estado = Textos.DefaultFieldValue;

		private string host = Textos.DefaultFieldValue;

		private string engine = Textos.DefaultFieldValue;

		[JsonProperty("funcionalidade")]
		public string Funcionalidade
		{
			get
			{
				return this.funcionalidade;
			}
			set
			{
				this.funcionalidade = value;
			}
		}

		[JsonProperty("motivo")]
		public string Motivo
		{
			get
			{
				return this.motivo;
			}
			set
			{
				this.motivo = value;
			}
		}

		[JsonProperty("estado")]
		public string Estado
		{
			get
			{
				return this.estado;
			}
			set
			{
				this.estado = value;
			}
		}

		[JsonProperty("persistente")]
		public bool Persistente
		{
			get
			{
				return this.persistente;
			}
			set
			{
				this.persistente = value;
			}
		}

		[JsonProperty("data_hora")]
		public DateTime DataHora
		{
			get
			{
				return this.dataHora;
			}
			set
			{
				this.dataHora = value;
			}
		}

		[JsonProperty("host")]
		public string Host
		{
			get
			{
				return this.host;
			}
			set
			{
				this.host = value;
			}
		}

		[JsonProperty("engine")]
		public string Engine
		{
			get
			{
				return this.engine;
			}
			set
			{
				this.engine = value;
			}
		}

		[JsonProperty("codigo_cliente")]
		public int CodigoCliente
		{
			get
			{
				return this.codigoCliente;
			}
			set
			{
				this.codigoCliente = value;
			}
		}

		[JsonProperty("conectividade_ok")]
		public bool ConectividadeOk
		{
			get
			{
				return this.conectividadeOk;
			}
			set
			{
				this.conectividadeOk = value;
			}
		}

		[JsonProperty("conexoes_ativas")]
		public int? ConexoesAtivas
		{
			get
			{
				return this.conexoesAtivas;
			}
			set
			{
				this.conexoesAtivas = value;
			}
		}

		[JsonProperty("locks_bloqueantes")]
		public int? LocksBloqueantes
		{
			get
			{
				return this.locksBloqueantes;
			}
			set
			{
				this.locksBloqueantes = value;
			}
		}

		[JsonProperty("duracao_checagem_ms")]
		public long DuracaoChecagemMs
		{
			get
			{
				return this.duracaoChecagemMs;
			}
			set
			{
				this.duracaoChecagemMs = value;
			}
		}

		[JsonProperty("detalhes_erro")]
		public string DetalhesErro
		{
			get
			{
				return this.detalhesErro;
			}
			set
			{
				this.detalhesErro = value;
			}
		}

		[JsonProperty("sql_state")]
		public string SqlState
		{
			get
			{
				return this.sqlState;
			}
			set
			{
				this.sqlState = value;
			}
		}

		[JsonProperty("native_error")]
		public int? NativeError
		{
			get
			{
				return this.nativeError;
			}
			set
			{
				this.nativeError = value;
			}
		}
	}

	/// <summary>
	/// The outcome of one check: state, duration, error and the optional counts from a detailed
	/// check.
	/// </summary>
	internal class DatabaseCheckResult
	{
		public DatabaseCheckResult()
		{
		}

		private EstadoBanco estado;

		private long duracaoMs;

		private Exception erro;

		private int? conexoesAtivas;

		private int? locksBloqueantes;

		public EstadoBanco Estado
		{
			get
			{
				return this.estado;
			}
			set
			{
				this.estado = value;
			}
		}

		public long DuracaoMs
		{
			get
			{
				return this.duracaoMs;
			}
			set
			{
				this.duracaoMs = value;
			}
		}

		public Exception Erro
		{
			get
			{
				return this.erro;
			}
			set
			{
				this.erro = value;
			}
		}

		public int? ConexoesAtivas
		{
			get
			{
				return this.conexoesAtivas;
			}
			set
			{
				this.conexoesAtivas = value;
			}
		}

		public int? LocksBloqueantes
		{
			get
			{
				return this.locksBloqueantes;
			}
			set
			{
				this.locksBloqueantes = value;
			}
		}
	}
}
