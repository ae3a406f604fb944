namespace EnvioAutomatico
{
    /// <summary>
    /// The control of the service the automatic send runs in (ProcessadorAtendimento, EnvioMensagem):
    /// its stop request, checked after each message. Written from its callers.
    /// </summary>
    public class ControleServico
    {
        private readonly SinalParada parada = new SinalParada();

        public SinalParada Parada
        {
            get { return this.parada; }
        }
    }
}
