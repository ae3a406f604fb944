using System;
using System.IO;

namespace 싲 {
    /// <summary>Removes the agent's log files older than the days they are kept.</summary>
    public static class 슑 {
        public static void 싲(int o) {
            if (!Directory.Exists(Logger.Pasta)) { return; }
            foreach (string file in Directory.GetFiles(Logger.Pasta, "*.log")) {
                if (File.GetLastWriteTime(file) < DateTime.Today.AddDays(-o)) { File.Delete(file); }
            }
        }
    }
}
