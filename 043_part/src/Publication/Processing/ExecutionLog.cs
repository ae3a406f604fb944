namespace Processing
{
    /// <summary>The service's log as the queue processors write to it: 꽀.EventLogServico (message, thread, origin, data-center type, complement).</summary>
    public static class ExecutionLog
    {
        public static void Write(string message, string threadName, string origin, long dataCenterType, string complement)
        {
            global::꽀.EventLogServico.IncluirLogFisicoErro(message, threadName, origin, dataCenterType, complement);
        }
    }
}
