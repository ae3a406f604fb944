namespace TorreTro_cSharp
{
    /// <summary>
    /// The client socket of the Onvio channel: the service's factory 꽇.FabricaClienteOnvio (the agent's proxy and
    /// the channel's token header).
    /// </summary>
    public class OnvioWebSocketSendReceiveStrategy : 꽇.FabricaClienteOnvio
    {
    }
}
