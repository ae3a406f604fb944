namespace Core
{
    /// <summary>The text logged when the server's rate limit holds a record back (its entry is in the processors' hidden table).</summary>
    public static class RateLimit
    {
        public static string Message()
        {
            return Processing.TextosProcessamento.MensagemLimiteRequisicoes();
        }
    }
}
