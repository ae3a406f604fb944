/*
 * Runs an agent loop against a database. Run calls OnStart, then either connects once for the
 * whole run or, when reconnect-each-cycle is on (the default set in 싲), connects before and
 * disconnects after each RunCycle. Subclasses hook OnConnected and OnFirstConnection and reach the
 * connection through GetDatabase during a cycle. 슎 requests a stop and flags any held connection
 * before calling 슛.
 */
namespace 싲 {
    public abstract class DatabaseAgentBase : AgentBase {
        private bool _reconnectEachCycle;

        private EmployeeChatbotDb _database;
        private EFIntegration.PGSQL.PGSQL _pgsql;
        private bool _firstConnectionDone;

        protected bool IsReconnectEachCycle() { return _reconnectEachCycle; }

        protected void SetReconnectEachCycle(bool o) { _reconnectEachCycle = o; }

        protected EmployeeChatbotDb GetDatabase() { return _database; }

        protected void SetDatabase(EmployeeChatbotDb o) { _database = o; }

        protected EFIntegration.PGSQL.PGSQL GetPgsql() { return _pgsql; }

        protected void SetPgsql(EFIntegration.PGSQL.PGSQL o) { _pgsql = o; }

        public DatabaseAgentBase() : base () { }
        public DatabaseAgentBase(string o) : base(o) { }
        /// <summary>
        /// Per-cycle reconnection is switched on after the base setup, so a subclass override that
        /// runs later can clear it to keep a single connection.
        /// </summary>
        protected override void 싲() {
            base.싲();
            this.SetReconnectEachCycle(true);
        }

        protected virtual void OnConnected() { }

        protected virtual void OnFirstConnection() { }

        protected override void Run() {
            try {
                SetRunning(true);
                this.OnStart();
                if (!IsReconnectEachCycle()) {
                    Connect();
                    OnConnected();
                }
                while (!base.IsStopRequested()) {
                    try {
                        if (IsReconnectEachCycle()) {
                            Connect();
                            OnConnected();
                            // The flag makes OnFirstConnection fire once per Run; the outer
                            // finally resets it, so a later Run fires it again.
                            if (!_firstConnectionDone) {
                                _firstConnectionDone = true;
                                OnFirstConnection();
                            }
                        }
                        RunCycle();
                    } finally {
                        // Disconnecting in finally releases the connection even when RunCycle
                        // throws, before that exception reaches the outer catch and ends the loop.
                        if (IsReconnectEachCycle()) { Disconnect(); }
                    }
                    if (base.승()) { break; }
                    this.WaitInterval();
                }
            } catch (System.Exception o) {
                LogError(o);
            } finally {
                // In single-connection mode this is the only place the connection is released,
                // whether the loop ended normally or by an exception.
                if (!IsReconnectEachCycle()) { Disconnect(); }
                else { _firstConnectionDone = false; }
                SetRunning(false);
            }
        }

        protected virtual void Connect() {
            try {
                // Failures are logged and swallowed here, so OnConnected and RunCycle still run
                // after a failed connect.
                this.SetDatabase(new EmployeeChatbotDb(this.GetType().ToString(), AgentSettings.Login));
                this.GetDatabase().ConnectDatabase();
            } catch (System.Exception o) {
                var l = AgentSettings.IsLocalMode() ? a.i.슓() : a.i.싕();
                Logger.Write(a.i.슨슕(), a.i.슨싘() + l + a.i.슼(), o);
            }
        }

        protected void Disconnect() {
            try {
                if (null != this.GetDatabase()) {
                    this.GetDatabase().DisconnectDatabase();
                    this.SetDatabase(null);
                }
            } catch (System.Exception o) {
                LogError(o);
            } finally {
                // Clears the field even when DisconnectDatabase threw, so the next Connect starts
                // from a new database object.
                if (null != this.GetDatabase()) {
                    this.SetDatabase(null);
                }
            }
        }

        protected override void 슎() {
            Stop(false);
            if (null != GetDatabase()) {
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)GetDatabase().Connection).IsAbortarReconexao = true;
            }
            슛();
        }
    }
}
