using System;
using System.Threading;

namespace 싲 {
    /// <summary>
    /// Base of the agents: a named worker that runs its cycle (RunCycle) once per interval (in seconds,
    /// 5 unless the agent sets it) until a stop is asked (Stop), on its own thread or on the
    /// caller's.
    /// </summary>
    public abstract class AgentBase {
        private readonly string _name;
        private readonly ManualResetEvent _wake = new ManualResetEvent(false);
        private long _interval = 5;
        private volatile bool _stop;
        private volatile bool _running;

        public AgentBase() : this(null) { }

        public AgentBase(string o) {
            _name = o ?? GetType().Name;
            싲();
        }

        /// <summary>Setup, run once from the constructor.</summary>
        protected virtual void 싲() { }

        /// <summary>Runs before the first cycle of each start.</summary>
        protected virtual void OnStart() { }

        /// <summary>One cycle of the agent's work.</summary>
        protected abstract void RunCycle();

        /// <summary>
        /// Starts the agent: on a thread of its own when paralelo is set, else on the caller's
        /// thread, returning when the agent stops.
        /// </summary>
        public virtual void Start(bool paralelo = false) {
            _stop = false;
            _wake.Reset();
            if (paralelo) {
                new Thread(Run) { Name = _name, IsBackground = true }.Start();
            } else {
                Run();
            }
        }

        /// <summary>The run: the cycles with the interval between them, until a stop is asked.</summary>
        protected virtual void Run() {
            try {
                SetRunning(true);
                this.OnStart();
                while (!IsStopRequested()) {
                    RunCycle();
                    if (승()) { break; }
                    WaitInterval();
                }
            } catch (Exception o) {
                LogError(o);
            } finally {
                SetRunning(false);
            }
        }

        public bool IsRunning() { return _running; }

        protected void SetRunning(bool o) { _running = o; }

        /// <summary>True once a stop has been asked.</summary>
        public bool IsStopRequested() { return _stop; }

        /// <summary>A stop asked during the cycle ends the run without waiting.</summary>
        protected bool 승() { return _stop; }

        /// <summary>Sets the interval between cycles, in seconds.</summary>
        public void SetInterval(long o) { _interval = o; }

        public long GetInterval() { return _interval; }

        /// <summary>Waits the interval, or less when a stop wakes it.</summary>
        protected void WaitInterval() { _wake.WaitOne(TimeSpan.FromSeconds(_interval)); }

        protected void 슛() { _wake.Set(); }

        /// <summary>Asks the agent to stop after the cycle that is running.</summary>
        public virtual void Stop(bool _force = false) {
            _stop = true;
            슛();
        }

        /// <summary>Stops at once: the stop is asked and the wait is cut short.</summary>
        protected virtual void 슎() {
            Stop(false);
            슛();
        }

        protected void LogError(Exception o) {
            Logger.Write(_name, o.Message, o);
        }
    }
}
