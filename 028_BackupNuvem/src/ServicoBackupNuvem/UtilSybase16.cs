using System.Runtime.InteropServices;

namespace ServicoBackupNuvem {
    /// <summary>
    /// Same wrapper as the version-17 class but bound to UtilSyb16.dll; validation ends its
    /// connection string with a different suffix.
    /// </summary>
    public static class UtilSybase16 {
        public const int Success = 0;

        [DllImport("UtilSyb16.dll", EntryPoint = "ExecutarBackup")]
        private static extern int ExecutarBackup(string connection, string directory, int option1, int option2, int option3, int option4, int option5, Callback callback);
        [DllImport("UtilSyb16.dll", EntryPoint = "ExecutarValida")]
        private static extern int ExecutarValida(string connection, string user, Callback callback, int mode);

        /// <summary>
        /// Each true option becomes 1 and false 0; the native argument order is option1 to option5
        /// in sequence, not the order tested here.
        /// </summary>
        public static bool RunBackup(BackupOptions options, UtilSybase16.Callback callback) {
            int option1 = 0;
            int option2 = 0;
            int option3 = 0;
            int option4 = 0;
            int option5 = 0;

            string connection = "";

            connection = a.m.껙껡() + options.GetUser() + a.m.껙꺶() + options.GetPassword() + a.m.껙꼄() + options.GetServer() + a.m.껙껈();

            if (options.GetOption1())
            {
                option1 = 1;
            }
            if (options.GetOption2())
            {
                option2 = 1;
            }
            if (options.GetOption5())
            {
                option5 = 1;
            }
            if (options.GetOption4())
            {
                option4 = 1;
            }
            if (options.GetOption3())
            {
                option3 = 1;
            }

            // Only a native return of 0 counts as success; other codes are reduced to false.
            return ExecutarBackup(connection, options.GetDirectory(), option1, option2, option3, option4, option5, callback) == Success;
        }
        /// <summary>
        /// The port fragment is appended only when UsePort is set, after the rest of the connection
        /// string.
        /// </summary>
        public static bool RunValidation(ValidationOptions options, UtilSybase16.Callback callback) {
            string connection = "";

            connection = a.m.껙꺖() + options.GetUser() + a.m.껙꺶() + options.GetPassword() + a.m.껙꼄() + options.GetServer() + a.m.껙껰();

            if (options.GetUsePort()) {
                connection = connection + a.m.껙껥() + options.GetPort().ToString() + a.m.껙껴();
            }

            // The user is passed both inside the connection string and as its own argument.
            return ExecutarValida(connection, options.GetUser(), callback, options.GetMode()) == Success;
        }

        public class BackupOptions {
            private string user, password, server, directory;
            private bool option1;
            private bool option2;
            private bool option5;
            private bool option4;
            private bool option3;

            public string GetUser() { return user; }
            public void SetUser(string value) { user = value; }
            public string GetPassword() { return password; }
            public void SetPassword(string value) { password = value; }
            public string GetServer() { return server; }
            public void SetServer(string value) { server = value; }
            public string GetDirectory() { return directory; }
            public void SetDirectory(string value) { directory = value; }
            public bool GetOption1() { return option1; }
            public void SetOption1(bool value) { option1 = value; }
            public bool GetOption2() { return option2; }
            public void SetOption2(bool value) { option2 = value; }
            public bool GetOption5() { return option5; }
            public void SetOption5(bool value) { option5 = value; }
            public bool GetOption4() { return option4; }
            public void SetOption4(bool value) { option4 = value; }
            public bool GetOption3() { return option3; }
            public void SetOption3(bool value) { option3 = value; }
        }
        /// <summary>
        /// Mode holds ModeEnabled (1) or ModeDisabled (0) and is passed unchanged to the native
        /// call.
        /// </summary>
        public class ValidationOptions {
            public const int ModeEnabled = 1;
            public const int ModeDisabled = 0;

            private string user, password, server;
            private bool usePort;
            private int port;
            private int mode;

            public string GetUser() { return user; }
            public void SetUser(string value) { user = value; }
            public string GetPassword() { return password; }
            public void SetPassword(string value) { password = value; }
            public string GetServer() { return server; }
            public void SetServer(string value) { server = value; }
            public bool GetUsePort() { return usePort; }
            public void SetUsePort(bool value) { usePort = value; }
            public int GetPort() { return port; }
            public void SetPort(int value) { port = value; }
            public int GetMode() { return mode; }
            public void SetMode(int value) { mode = value; }
        }

        /// <summary>
        /// StdCall delegate marshalled to native code; it must stay referenced until the native
        /// call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Callback(string message);
    }
}
