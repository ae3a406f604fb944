using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace 싲 {
    /// <summary>What the agent reads from and writes to the system.</summary>
    public static class 슭 {
        private const string DataSources = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>The ODBC data sources of the machine and the user: the executors to choose from.</summary>
        public static string[] GetDataSourceNames() {
            var names = new List<string>();
            foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser }) {
                using (var key = hive.OpenSubKey(DataSources)) {
                    if (key != null) { names.AddRange(key.GetValueNames()); }
                }
            }
            return names.Distinct().ToArray();
        }

        /// <summary>Running type "1" starts the program with the system, "0" does not.</summary>
        public static void 슬(string o, string p) {
            using (var key = Registry.LocalMachine.CreateSubKey(RunKey)) {
                string name = typeof(슭).Assembly.GetName().Name;
                if (p == "1") { key.SetValue(name, "\"" + o + "\""); }
                else if (key.GetValue(name) != null) { key.DeleteValue(name); }
            }
        }

        /// <summary>The short form of a path (8.3 names on Windows); the path itself elsewhere.</summary>
        public static string GetShortPath(string o) {
            try {
                var shortPath = new StringBuilder(260);
                return GetShortPathName(o, shortPath, shortPath.Capacity) > 0 ? shortPath.ToString() : o;
            } catch (System.Exception) {
                return o;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int size);
    }
}
