using System;
using System.IO;

namespace 싲 {
    /// <summary>
    /// The agent's log: one file a day in the Log folder beside the program, each line also on
    /// the console. An instance serves an agent, and writes its informative lines only when the
    /// agent asks for them (InfoLog).
    /// </summary>
    public class Logger {
        private static readonly object sync = new object();

        internal static string Pasta { get { return Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Log"); } }

        public bool InfoLog { get; set; }

        public static void Write(string o, string p) { Append("INFO", o, p, null); }

        public static void Write(string o, string p, Exception q) { Append(q == null ? "INFO" : "ERRO", o, p, q); }

        public static void Debug(string o, string p) { Append("DEBUG", o, p, null); }

        public static void Debug(string o, string p, Exception q) { Append("DEBUG", o, p, q); }

        public void Log(string o, string p) { if (InfoLog) { Write(o, p); } }

        public void Log(string o, string p, Exception q) { Write(o, p, q); }

        public void ErrorLog(string o, string p, Exception q) { Append("ERRO", o, p, q); }

        private static void Append(string level, string source, string message, Exception error) {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + source + ": " + message
                + (error == null ? string.Empty : " | " + error.GetType().Name + ": " + error.Message);
            lock (sync) {
                Console.WriteLine(line);
                try {
                    Directory.CreateDirectory(Pasta);
                    File.AppendAllText(Path.Combine(Pasta, DateTime.Today.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
                } catch (Exception) {
                    // the console line stands when the folder cannot be written
                }
            }
        }
    }
}
