namespace EnvioAutomatico
{
    /// <summary>
    /// A stop request of the service (ControleServico.Parada): once asked, it stays asked. Written
    /// from its callers.
    /// </summary>
    public class SinalParada
    {
        private volatile bool solicitada;

        public bool Solicitada()
        {
            return this.solicitada;
        }

        public void Solicitar()
        {
            this.solicitada = true;
        }
    }
}
