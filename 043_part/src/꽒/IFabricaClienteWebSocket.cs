namespace 꽒
{
    /// <summary>
    /// Builds the (unconnected) client socket of a channel from its settings; GerenciadorWebSocket
    /// connects it. Written from its implementers (꽇.FabricaClienteNotificaContabil, 꽇.FabricaClienteOnvio, 꽇.FabricaClienteIceberg) and that caller.
    /// </summary>
    public interface IFabricaClienteWebSocket
    {
        System.Net.WebSockets.Managed.ClientWebSocket 꽀(IConfiguracaoWebSocket configuracao);
    }
}
