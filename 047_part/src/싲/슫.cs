using System;
using System.Threading;

namespace 싲 {
    /// <summary>
    /// Base of the agents: a named worker that runs its cycle (슬) once per interval (슔 seconds,
    /// 5 unless the agent sets it) until a stop is asked (싲(bool)), on its own thread or on the
    /// caller's.
    /// </summary>
    public abstract class 슫 {
        private readonly string _name;
        private readonly ManualResetEvent _wake = new ManualResetEvent(false);
        private long _interval = 5;
        private volatile bool _stop;
        private volatile bool _running;

        public 슫() : this(null) { }

        public 슫(string o) {
            _name = o ?? GetType().Name;
            싲();
        }

        /// <summary>Setup, run once from the constructor.</summary>
        protected virtual void 싲() { }

        /// <summary>Runs before the first cycle of each start.</summary>
        protected virtual void 슨() { }

        /// <summary>One cycle of the agent's work.</summary>
        protected abstract void 슬();

        /// <summary>
        /// Starts the agent: on a thread of its own when paralelo is set, else on the caller's
        /// thread, returning when the agent stops.
        /// </summary>
        public virtual void Start(bool paralelo = false) {
            _stop = false;
            _wake.Reset();
            if (paralelo) {
                new Thread(싺) { Name = _name, IsBackground = true }.Start();
            } else {
                싺();
            }
        }

        /// <summary>The run: the cycles with the interval between them, until a stop is asked.</summary>
        protected virtual void 싺() {
            try {
                슎(true);
                this.슨();
                while (!싟()) {
                    슬();
                    if (승()) { break; }
                    슯();
                }
            } catch (Exception o) {
                싲(o);
            } finally {
                슎(false);
            }
        }

        public bool IsRunning() { return _running; }

        protected void 슎(bool o) { _running = o; }

        /// <summary>True once a stop has been asked.</summary>
        public bool 싟() { return _stop; }

        /// <summary>A stop asked during the cycle ends the run without waiting.</summary>
        protected bool 승() { return _stop; }

        /// <summary>Sets the interval between cycles, in seconds.</summary>
        public void 싲(long o) { _interval = o; }

        public long 슔() { return _interval; }

        /// <summary>Waits the interval, or less when a stop wakes it.</summary>
        protected void 슯() { _wake.WaitOne(TimeSpan.FromSeconds(_interval)); }

        protected void 슛() { _wake.Set(); }

        /// <summary>Asks the agent to stop after the cycle that is running.</summary>
        public virtual void 싲(bool _force = false) {
            _stop = true;
            슛();
        }

        /// <summary>Stops at once: the stop is asked and the wait is cut short.</summary>
        protected virtual void 슎() {
            싲(false);
            슛();
        }

        protected void 싲(Exception o) {
            Logger.Write(_name, o.Message, o);
        }
    }
}
