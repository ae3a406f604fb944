namespace 꽒
{
    /// <summary>
    /// The data-center check MonitorServico runs at most every 30 minutes when the process is in
    /// data-center mode, given the service's environment manager (the thread registry). Written from
    /// that caller: what it checks is not in the checkout (no twin was found), so it does nothing;
    /// the caller swallows its errors anyway and records the connection afterwards.
    /// </summary>
    public class VerificacaoDataCenter
    {
        private readonly object gerenciador;

        public VerificacaoDataCenter(object gerenciador)
        {
            this.gerenciador = gerenciador;
        }

        public void 꽫()
        {
        }
    }
}
