using System;
using System.Diagnostics;

namespace 싲 {
    /// <summary>
    /// A program started for an action in local mode: the process, the action, when it started
    /// and its timeout in minutes.
    /// </summary>
    public class 슚 {
        private Process _process;
        private Guid _actionId;
        private DateTime _start;
        private int _timeout;

        public Process 싲() { return _process; }
        public void 싲(Process o) { _process = o; }

        public Guid 슨() { return _actionId; }
        public void 싲(Guid o) { _actionId = o; }

        public DateTime 싺() { return _start; }
        public void 싲(DateTime o) { _start = o; }

        public int 슬() { return _timeout; }
        public void 싲(int o) { _timeout = o; }
    }
}
