namespace TorreTro_cSharp
{
    /// <summary>
    /// The Onvio socket's channel for the starter (WebSocketOnvio): its settings are the channel
    /// settings the service builds for its sockets (꽇.FabricaContextoNotificaContabil: the agent's proxy, the data-center flag,
    /// the token and the address of the cloud channel, auto-register on); only its name, used in the
    /// manager's log texts, is its own, and it is not in the project.
    /// </summary>
    public class OnvioClientWebSocketConnection : 꽇.FabricaContextoNotificaContabil, 꽒.IFabricaConfiguracaoWebSocket
    {
        public new string 꽀()
        {
            throw new System.NotSupportedException("O nome do canal WebSocket do Onvio não faz parte do projeto.");
        }
    }
}
