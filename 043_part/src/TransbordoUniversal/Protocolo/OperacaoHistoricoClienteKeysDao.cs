namespace TransbordoUniversal
{
    /// <summary>The deactivated parameters a franchise credit records (ExecutorProtocolo.lancarCreditoFranquia), from the executor's hidden table.</summary>
    public static class OperacaoHistoricoClienteKeysDao
    {
        public static string obterParametros()
        {
            return TextosTransbordo.ParametrosDesativados();
        }
    }
}
