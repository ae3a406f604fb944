using System;
using System.Diagnostics;

namespace 싲 {
    /// <summary>
    /// A program started for an action in local mode: the process, the action, when it started
    /// and its timeout in minutes.
    /// </summary>
    public class TrackedProcess {
        private Process _process;
        private Guid _actionId;
        private DateTime _start;
        private int _timeout;

        public Process GetProcess() { return _process; }
        public void SetProcess(Process o) { _process = o; }

        public Guid GetActionId() { return _actionId; }
        public void SetActionId(Guid o) { _actionId = o; }

        public DateTime GetProcessingStartDate() { return _start; }
        public void SetProcessingStartDate(DateTime o) { _start = o; }

        public int GetExecutionTimeout() { return _timeout; }
        public void SetExecutionTimeout(int o) { _timeout = o; }
    }
}
