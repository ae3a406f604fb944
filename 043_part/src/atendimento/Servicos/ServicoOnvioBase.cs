namespace atendimento.Servicos
{
    /// <summary>
    /// Base of the services that send to the office service (Onvio); their settings are a
    /// ConfiguracaoOnvio unless the thread gives other ones.
    /// </summary>
    public abstract class ServicoOnvioBase : ServicoBase
    {
        protected ServicoOnvioBase()
        {
            this.ConfiguracaoServico = new atendimento.Servicos.Onvio.ConfiguracaoOnvio();
        }
    }
}
