/*
 * Wraps two native entry points in UtilSyb17.dll behind managed option objects, and adds small
 * helpers: a connection settings holder, a WinForms focus helper, an environment name lookup, the
 * current Windows user's SID, and a base class for repeating background work. RunBackup and
 * RunValidation build a connection string from option values, turn boolean options into 0/1 ints,
 * pass a callback for messages, and report success only when the native result is 0. ThreadedTask
 * runs Execute on its own thread in a loop, with a wait between passes. Its running, waiting and
 * stop flags are shared between the caller's thread and the worker, and they drive Stop and the
 * wait helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ServicoBackupNuvem {
    /// <summary>
    /// Static wrapper over UtilSyb17.dll. Each Run method returns true only when the native call
    /// returns Success (0); any other code becomes false and carries no further detail.
    /// </summary>
    public static class UtilSybase17 {
        public const int Success = 0;


        /// <summary>
        /// Both imports use default DllImport marshalling, so strings go out as ANSI pointers and
        /// the callback delegate is passed to native code as a function pointer.
        /// </summary>
        [DllImport("UtilSyb17.dll", EntryPoint = "ExecutarBackup")]
        private static extern int ExecutarBackup(string connection, string directory, int databaseFile, int logFile, int renameLog, int truncateLog, int renameLocalLog, Callback callback);
        [DllImport("UtilSyb17.dll", EntryPoint = "ExecutarValida")]
        private static extern int ExecutarValida(string connection, string user, Callback callback, int mode);

        /// <summary>
        /// Each true option becomes 1 and false 0 for the native call; the argument order to
        /// ExecutarBackup is databaseFile, logFile, renameLog, truncateLog, renameLocalLog, not the
        /// order tested here.
        /// </summary>
        public static bool RunBackup(BackupOptions options, UtilSybase17.Callback callback) {
            int databaseFile = 0;
            int logFile = 0;
            int renameLog = 0;
            int truncateLog = 0;
            int renameLocalLog = 0;
            string connection = "";

            // The connection text puts the user, password and server between values from a.m
            // calls. An unset (null) user or password joins in as empty text rather than throwing.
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

            // The directory goes to the native call as its own argument rather than inside the
            // connection string.
            return ExecutarBackup(connection, options.GetDirectory(), databaseFile, logFile, renameLog, truncateLog, renameLocalLog, callback) == Success;
        }
        /// <summary>
        /// The memory fragment is appended only when LimitMemory is set, after the rest of the
        /// connection string.
        /// </summary>
        public static bool RunValidation(ValidationOptions options, UtilSybase17.Callback callback) {
            string connection = "";

            // Validation puts the database file path where backup puts the server. The same user
            // value is also passed on its own to ExecutarValida.
            connection = a.m.껙꺖() + options.GetUser() + a.m.껙꺶() + options.GetPassword() + a.m.껙꼄() + options.GetDatabaseFile() + a.m.껙껗();

            if (options.GetLimitMemory()) {
                // For example, with LimitMemory true and MemorySize 512, the text 512 is appended
                // between two more a.m values. The size is not range-checked here, so 0 or a
                // negative number goes through as written.
                connection = connection + a.m.껙껥() + options.GetMemorySize().ToString() + a.m.껙껴();
            }

            return ExecutarValida(connection, options.GetUser(), callback, options.GetMode()) == Success;
        }

        /// <summary>
        /// Plain holder for RunBackup inputs. Its strings stay null and its flags stay false until
        /// set.
        /// </summary>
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
        /// Plain holder for RunValidation inputs. Mode is passed to the native call unchanged:
        /// ModeEnabled (1) and ModeDisabled (0) are the named values, but any int is accepted.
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
    /// <summary>
    /// Holds one set of connection values. A new instance starts with every string set from a.m.껫()
    /// and Enabled false.
    /// </summary>
    public class ConnectionSettings {
        private string user;
        private string password;
        private string server;
        private string database;
        private bool enabled;
        public string GetUser() {
            return user;
        }
        public void SetUser(string value) {
            user = value;
        }
        public string GetPassword() {
            return password;
        }
        public void SetPassword(string value) {
            password = value;
        }
        public string GetServer() {
            return server;
        }
        public void SetServer(string value) {
            server = value;
        }
        public string GetDatabase() {
            return database;
        }
        public void SetDatabase(string value) {
            database = value;
        }
        public bool GetEnabled() {
            return enabled;
        }
        public void SetEnabled(bool value) {
            enabled = value;
        }
        public ConnectionSettings() {
            SetUser(a.m.껫());
            SetPassword(a.m.껫());
            SetServer(a.m.껫());
            SetDatabase(a.m.껫());
            SetEnabled(false);
        }
    }
    /// <summary>
    /// Describes where focus should go: a tab page to select, a control to focus, or both.
    /// </summary>
    public class FocusTarget {
        private TabControl tabControl;
        private TabPage tabPage;
        private Control control;
        public TabControl GetTabControl() {
            return tabControl;
        }
        public void SetTabControl(TabControl value) {
            tabControl = value;
        }
        public TabPage GetTabPage() {
            return tabPage;
        }
        public void SetTabPage(TabPage value) {
            tabPage = value;
        }
        public Control GetControl() {
            return control;
        }
        public void SetControl(Control value) {
            control = value;
        }
        public FocusTarget(Control control) {
            this.SetControl(control);
        }
        public FocusTarget(TabControl tabControl, TabPage tabPage) {
            this.SetTabControl(tabControl);
            this.SetTabPage(tabPage);
        }
        public FocusTarget(TabControl tabControl, TabPage tabPage, Control control) {
            this.SetTabControl(tabControl);
            this.SetTabPage(tabPage);
            this.SetControl(control);
        }
        /// <summary>
        /// The tab is selected first so that a control on that page is visible when Focus runs;
        /// Focus does not take effect on a control on a hidden page. Each step is skipped when its
        /// fields are null, so the control-only constructor just focuses.
        /// </summary>
        public void Activate() {
            if ((this.GetTabControl() != null) && (GetTabPage() != null)) {
                this.GetTabControl().SelectedTab = GetTabPage();
            }

            if (GetControl() != null) {
                GetControl().Focus();
            }
        }
    }

    public static class EnvironmentInfo {
        public const string Qa = "QA";
        public const string Dev = "DEV";
        public const string Production = "PRODUCTION";

        /// <summary>
        /// Returns the value read through RegistroSistema.LerValor when it is non-empty. A null or
        /// empty result falls back to a.m.껙껚(). Both locals are always overwritten before use, so
        /// their initial values never reach the result.
        /// </summary>
        public static string GetEnvironment() {
            string configured = a.m.껫();
            string environment = a.m.껫();

            configured = RegistroSistema.LerValor(a.m.껙껿(), 1);

            if (string.IsNullOrEmpty(configured) == false) {
                environment = configured;
            } else {
                environment = a.m.껙껚();
            }

            return environment;
        }
    }

    public static class UserSid {
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountName", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LookupAccountName([In] [MarshalAs(UnmanagedType.LPTStr)] string systemName, [In] [MarshalAs(UnmanagedType.LPTStr)] string accountName, IntPtr sid, ref int sidSize, StringBuilder domainName, ref int domainNameSize, out int sidUse);
        [DllImport("advapi32.dll", EntryPoint = "ConvertSidToStringSid", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool ConvertSidToStringSid(IntPtr sid, [In] [Out] [MarshalAs(UnmanagedType.LPTStr)] ref string stringSid);

        /// <summary>
        /// Uses the two-call Win32 pattern. The first LookupAccountName call passes zero sizes and
        /// a zero SID pointer so that it fails and reports the sizes it needs; only that error lets
        /// the method continue, and any other last error is thrown. The second call uses buffers of
        /// exactly those sizes, and the SID is then converted to its string form. The unmanaged SID
        /// buffer is freed on every path after it is allocated, and the domain name is discarded.
        /// </summary>
        public static string GetCurrentUserSid() {
            string accountName = WindowsIdentity.GetCurrent().Name.ToString();
            IntPtr sid = IntPtr.Zero;
            int sidSize = 0;
            int domainNameSize = 0;
            int sidUse;
            StringBuilder domainName = new StringBuilder();
            int error = 0;
            string stringSid = a.m.껫();

            LookupAccountName(null, accountName, sid, ref sidSize, domainName, ref domainNameSize, out sidUse);
            error = Marshal.GetLastWin32Error();

            if (error != 122) { //122 = ERROR_INSUFFICIENT_BUFFER
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            domainName = new StringBuilder(domainNameSize);
            sid = Marshal.AllocHGlobal(sidSize);

            if (LookupAccountName(null, accountName, sid, ref sidSize, domainName, ref domainNameSize, out sidUse)) {
                if (ConvertSidToStringSid(sid, ref stringSid)) {
                    Marshal.FreeHGlobal(sid);
                    return stringSid;
                } else {
                    error = Marshal.GetLastWin32Error();
                    Marshal.FreeHGlobal(sid);
                    throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
                }
            } else {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }
        }
    }
    /// <summary>
    /// Base for repeating work. Start launches Run on a new thread, which calls OnStart once and
    /// then alternates Execute with an interval wait until a stop is requested, or until RunOnce
    /// ends it after the first Execute. The flags are plain fields read and written from both
    /// threads.
    /// </summary>
    public abstract class ThreadedTask {
        /// <summary>
        /// WaitInterval counts the interval in seconds, so these constants express minutes, hours
        /// and days in that unit. For example, SetInterval(2 * SecondsPerHour) gives 7200
        /// one-second sleeps.
        /// </summary>
        public const int SecondsPerMinute = 60;
        public const int SecondsPerHour = 3600;
        public const int SecondsPerDay = 86400;

        private bool stopRequested;
        private bool runOnce;
        /// <summary>
        /// Initialize does not touch this flag, so it keeps whatever a subclass or caller sets.
        /// </summary>
        private bool customFlag;
        private int interval;
        private string threadName;
        private bool waiting;
        private bool running;
        public bool GetStopRequested() {
            return stopRequested;
        }
        public void SetStopRequested(bool value) {
            stopRequested = value;
        }
        public bool GetRunOnce() {
            return runOnce;
        }
        public void SetRunOnce(bool value) {
            runOnce = value;
        }
        public bool GetCustomFlag() {
            return customFlag;
        }
        public void SetCustomFlag(bool value) {
            customFlag = value;
        }
        protected int GetInterval() {
            return interval;
        }
        protected void SetInterval(int value) {
            interval = value;
        }
        protected string GetThreadName() {
            return threadName;
        }
        protected void SetThreadName(string value) {
            threadName = value;
        }
        protected bool GetWaiting() {
            return waiting;
        }
        protected void SetWaiting(bool value) {
            waiting = value;
        }
        protected bool GetRunning() {
            return running;
        }
        protected void SetRunning(bool value) {
            running = value;
        }
        public abstract void Execute();
        public ThreadedTask() {
            this.Initialize();
        }
        public ThreadedTask(string threadName) {
            this.SetThreadName(threadName);
            this.Initialize();
        }
        /// <summary>
        /// This method is virtual and called from both constructors, so an override runs before the
        /// derived constructor body. An interval of 0 makes WaitInterval return at once, so Execute
        /// repeats back to back. threadName is not reset here, which keeps the name given to the
        /// second constructor.
        /// </summary>
        protected virtual void Initialize() {
            this.SetInterval(0);
            this.SetWaiting(false);
            this.SetRunning(false);
            this.SetStopRequested(false);
            this.SetRunOnce(false);
        }
        public virtual void OnStart() {
        }
        public virtual void OnError(Exception exception) {
        }
        /// <summary>
        /// The flag is cleared before the thread starts so a task stopped earlier can be restarted;
        /// running is set before the thread starts, so even a very short Execute clears it only
        /// after this line has set it to true.
        /// </summary>
        public void Start() {
            this.SetStopRequested(false);

            Thread thread = new Thread(new ThreadStart(Run));
            thread.Name = GetThreadName();

            this.SetRunning(true);

            thread.Start();
        }
        /// <summary>
        /// An exception from OnStart or Execute ends the loop for good after OnError. The finally
        /// block clears running in every case, and that is what WaitUntilFinished and Stop poll
        /// for.
        /// </summary>
        protected virtual void Run() {
            try {
                OnStart();

                while (!this.GetStopRequested()) {
                    Execute();

                    if (this.GetRunOnce()) {
                        break;
                    }

                    WaitInterval();
                } 
            } catch (Exception e) {
                OnError(e);
            } finally {
                this.SetRunning(false);
            }
        }
        /// <summary>
        /// Sleeps in one-second steps and checks the stop flag after each step, so Stop cuts a long
        /// interval short within about a second. For example, with an interval of 5 and a stop
        /// requested at 2.3 s, the loop breaks after the third sleep, at 3 s. An exception here
        /// goes to OnError, and Run still carries on with its loop.
        /// </summary>
        protected void WaitInterval() {
            try {
                int seconds = 0;

                this.SetWaiting(true);

                while (seconds < GetInterval()) {
                    Thread.Sleep(1000);

                    seconds++;

                    if (this.GetStopRequested()) {
                        break;
                    }
                }
            } catch (Exception e) {
                OnError(e);
            } finally {
                this.SetWaiting(false);
            }
        }
        /// <summary>
        /// Polls every 500 ms. It returns at once if the task was never started, because running
        /// starts false.
        /// </summary>
        public void WaitUntilFinished() {
            while (this.GetRunning()) {
                Thread.Sleep(500);
            }
        }
        /// <summary>
        /// Blocks until the worker enters WaitInterval, but only if it is running when called; if
        /// it stops while this loops without ever waiting, the loop ends as well.
        /// </summary>
        public void WaitUntilWaiting() {
            if (this.GetRunning()) {
                while (!this.GetWaiting() && this.GetRunning()) {
                    Thread.Sleep(500);
                }
            }
        }
        /// <summary>
        /// Blocks the caller until Run has finished. An Execute already in progress is not
        /// interrupted; only the wait between passes is. Calling this from the worker thread
        /// itself, inside Execute, OnStart or OnError, would never return, because running is
        /// cleared only after Run unwinds.
        /// </summary>
        public virtual void Stop() {
            this.SetStopRequested(true);
            this.WaitUntilFinished();
        }
    }
}
