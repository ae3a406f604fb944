/*
 * Static wrapper over UtilSyb16.dll that turns option objects into the arguments of two native
 * entry points. RunBackup and RunValidation each build a connection string from option values and
 * calls on a.m, turn backup flags into 0/1 ints, pass a callback for messages, and return true
 * only when the native result equals Success (0). The nested option classes are plain holders
 * whose strings stay null and whose flags and numbers stay false or 0 until set. A null user or
 * password joins the connection text as empty.
 */
using System.Runtime.InteropServices;

namespace ServicoBackupNuvem {
    public static class UtilSybase16 {
        public const int Success = 0;

        /// <summary>
        /// Default DllImport marshalling sends strings as ANSI pointers, and the callback delegate
        /// goes to native code as a function pointer.
        /// </summary>
        [DllImport("UtilSyb16.dll", EntryPoint = "ExecutarBackup")]
        private static extern int ExecutarBackup(string connection, string directory, int databaseFile, int logFile, int renameLog, int truncateLog, int renameLocalLog, Callback callback);
        [DllImport("UtilSyb16.dll", EntryPoint = "ExecutarValida")]
        private static extern int ExecutarValida(string connection, string user, Callback callback, int mode);

        /// <summary>
        /// Each true option becomes 1 and false 0; the native argument order is databaseFile to
        /// renameLocalLog in sequence, not the order tested here.
        /// </summary>
        public static bool RunBackup(BackupOptions options, UtilSybase16.Callback callback) {
            int databaseFile = 0;
            int logFile = 0;
            int renameLog = 0;
            int truncateLog = 0;
            int renameLocalLog = 0;

            string connection = "";

            // The connection text puts the user, password and server between values from a.m
            // calls. The target directory travels as a separate argument.
            connection = a.m.껙껡() + options.GetUser() + a.m.껙꺶() + options.GetPassword() + a.m.껙꼄() + options.GetServer() + a.m.껙껈();

            if (options.GetDatabaseFile())
            {
                databaseFile = 1;
            }
            if (options.GetLogFile())
            {
                logFile = 1;
            }
            if (options.GetRenameLocalLog())
            {
                renameLocalLog = 1;
            }
            if (options.GetTruncateLog())
            {
                truncateLog = 1;
            }
            if (options.GetRenameLog())
            {
                renameLog = 1;
            }

            // Any nonzero native result becomes false, and the code itself is not kept.
            return ExecutarBackup(connection, options.GetDirectory(), databaseFile, logFile, renameLog, truncateLog, renameLocalLog, callback) == Success;
        }
        /// <summary>
        /// The memory fragment is appended only when LimitMemory is set, after the rest of the
        /// connection string.
        /// </summary>
        public static bool RunValidation(ValidationOptions options, UtilSybase16.Callback callback) {
            string connection = "";

            // Validation puts the database file path where backup puts the server. The user is
            // also passed on its own to ExecutarValida.
            connection = a.m.껙꺖() + options.GetUser() + a.m.껙꺶() + options.GetPassword() + a.m.껙꼄() + options.GetDatabaseFile() + a.m.껙껰();

            if (options.GetLimitMemory()) {
                // For example, a MemorySize of 512 appends the text 512 between two more a.m
                // values. The size is not range-checked, so 0 or a negative value goes through as
                // written.
                connection = connection + a.m.껙껥() + options.GetMemorySize().ToString() + a.m.껙껴();
            }

            return ExecutarValida(connection, options.GetUser(), callback, options.GetMode()) == Success;
        }

        public class BackupOptions {
            private string user, password, server, directory;
            private bool databaseFile;
            private bool logFile;
            private bool renameLocalLog;
            private bool truncateLog;
            private bool renameLog;

            public string GetUser() { return user; }
            public void SetUser(string value) { user = value; }
            public string GetPassword() { return password; }
            public void SetPassword(string value) { password = value; }
            public string GetServer() { return server; }
            public void SetServer(string value) { server = value; }
            public string GetDirectory() { return directory; }
            public void SetDirectory(string value) { directory = value; }
            public bool GetDatabaseFile() { return databaseFile; }
            public void SetDatabaseFile(bool value) { databaseFile = value; }
            public bool GetLogFile() { return logFile; }
            public void SetLogFile(bool value) { logFile = value; }
            public bool GetRenameLocalLog() { return renameLocalLog; }
            public void SetRenameLocalLog(bool value) { renameLocalLog = value; }
            public bool GetTruncateLog() { return truncateLog; }
            public void SetTruncateLog(bool value) { truncateLog = value; }
            public bool GetRenameLog() { return renameLog; }
            public void SetRenameLog(bool value) { renameLog = value; }
        }
        /// <summary>
        /// Mode reaches the native call unchanged. ModeEnabled (1) and ModeDisabled (0) are the
        /// named values, but any int is accepted.
        /// </summary>
        public class ValidationOptions {
            public const int ModeEnabled = 1;
            public const int ModeDisabled = 0;

            private string user, password, databaseFile;
            private bool limitMemory;
            private int memorySize;
            private int mode;

            public string GetUser() { return user; }
            public void SetUser(string value) { user = value; }
            public string GetPassword() { return password; }
            public void SetPassword(string value) { password = value; }
            public string GetDatabaseFile() { return databaseFile; }
            public void SetDatabaseFile(string value) { databaseFile = value; }
            public bool GetLimitMemory() { return limitMemory; }
            public void SetLimitMemory(bool value) { limitMemory = value; }
            public int GetMemorySize() { return memorySize; }
            public void SetMemorySize(int value) { memorySize = value; }
            public int GetMode() { return mode; }
            public void SetMode(int value) { mode = value; }
        }

        /// <summary>
        /// Native code receives this as a stdcall function pointer, and each invocation delivers
        /// one message string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Callback(string message);
    }
}
