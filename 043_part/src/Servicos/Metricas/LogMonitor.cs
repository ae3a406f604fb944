namespace Servicos.Metricas
{
    /// <summary>
    /// One entry of the monitor log that ProgressClientRequest.PersistirLogMonitor writes. Written
    /// from its callers: the message that MonitorExceptionHelper puts before the exception's trace.
    /// </summary>
    public class LogMonitor
    {
        public string Mensagem { get; set; }
    }
}
