using System;
using System.Net;

namespace 싲 {
    /// <summary>
    /// The agent's settings for this run, as the form loads them from the stored settings and the
    /// command line.
    /// </summary>
    public static class AgentSettings {
        private static bool _local;
        private static bool _service;
        private static bool _production;
        private static int _runningType;
        private static int _logDays = 1;
        private static int _maxActions = Environment.ProcessorCount;
        private static string _executorName;

        // the personal account (login, password, e-mail server and field)
        public static bool ExecutorAuthenticationType;
        public static string ExecutorLogin;
        public static int ExecutorPassword;
        public static string ExecutorEmailHost;
        public static string ExecutorEmailField;
        /// <summary>The login of the accounting database (슕.슨()).</summary>
        public static NetworkCredential Login;

        // local mode: the chatbot data warehouse (database, host, port, user, password) and the
        // folder where each version of the accounting program is installed
        public static string ChatbotDatabase;
        public static string ChatbotHost;
        public static int ChatbotPort;
        public static string ChatbotUser;
        public static string ChatbotPassword;
        public static string VersionsFolder;

        /// <summary>Local mode: actions come from the data warehouse and run on this machine.</summary>
        public static bool IsLocalMode() { return _local; }
        public static void SetLocalMode(bool o) { _local = o; }

        /// <summary>Started as a service: the agent starts with the program.</summary>
        public static bool 슨() { return _service; }
        public static void 슨(bool o) { _service = o; }

        /// <summary>The running type: 1 starts with the system, 0 does not.</summary>
        public static int GetRunningType() { return _runningType; }
        public static void SetRunningType(int o) { _runningType = o; }

        /// <summary>Days the log files are kept.</summary>
        public static int 슬() { return _logDays; }
        public static void 슬(int o) { _logDays = o; }

        /// <summary>Connects to the production environment.</summary>
        public static void SetConnectToProd(bool o) { _production = o; }

        /// <summary>The most actions run at once.</summary>
        public static int GetMaxActions() { return _maxActions; }
        public static void SetMaxActions(int o) { _maxActions = o; }

        /// <summary>The executor: the data source of the accounting database the actions run on.</summary>
        public static string GetExecutorName() { return _executorName; }
        public static void SetExecutorName(string o) { _executorName = o; }

        /// <summary>This station's name, which the data warehouse's actions are addressed to.</summary>
        public static string 쌅() { return Environment.MachineName; }
    }
}
