namespace 꼻
{
    /// <summary>
    /// Builds the invoice events pipeline for one certificate; the queue processor and the drain
    /// manager receive it, EventosPipelineFactory is the one the service builds.
    /// </summary>
    public interface IEventosPipelineFactory
    {
        IEventosPipeline 꽀(CertificadoEventosContexto context);
    }
}
