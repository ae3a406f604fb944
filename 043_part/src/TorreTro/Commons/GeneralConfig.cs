namespace TorreTro.Commons
{
    /// <summary>
    /// What a robotics API rule or transfer works under: its routine's configuration (Instance)
    /// and the last message it logged (read back as the error of the sequence).
    /// </summary>
    public class GeneralConfig
    {
        private readonly RoutineConfig routineConfig;
        private string logMessage = string.Empty;

        public GeneralConfig(RoutineConfig routineConfig)
        {
            this.routineConfig = routineConfig;
        }

        public RoutineConfig Instance()
        {
            return this.routineConfig;
        }

        /// <summary>Logs a message (the service's log) and keeps it as the last one.</summary>
        public void LogMessage(string message)
        {
            this.logMessage = message;
            global::꽀.EventLogServico.IncluirLog(message, System.Threading.Thread.CurrentThread.Name, this.routineConfig.Routine, string.Empty);
        }

        public string LogMessage()
        {
            return this.logMessage;
        }
    }
}
