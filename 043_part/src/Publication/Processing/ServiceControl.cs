namespace Processing
{
    /// <summary>
    /// Whether sending is held back, and why (OnvioPublicationProcessor.Prepare): the service's
    /// process-wide flags 꽀.EstadoProcesso, which the worker's preparation reads the same way.
    /// </summary>
    public static class ServiceControl
    {
        public static bool StopRequested()
        {
            return global::꽀.EstadoProcesso.SessaoRenovar();
        }

        public static string StopReason()
        {
            return global::꽀.EstadoProcesso.MotivoEnvioRetido();
        }
    }
}
