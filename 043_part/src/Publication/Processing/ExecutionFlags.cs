namespace Processing
{
    /// <summary>
    /// The service-wide switch that keeps aborted sends from counting as attempts
    /// (OnvioPublicationProcessor). Where it is kept is in the processors' hidden table.
    /// </summary>
    public static class ExecutionFlags
    {
        public static bool IgnoreAbort()
        {
            return bool.Parse(TextosProcessamento.IgnorarAbortos());
        }
    }
}
