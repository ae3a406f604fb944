namespace TorreTro_cSharp
{
    /// <summary>
    /// The Iceberg socket's channel for the starter (WebSocketOnvioIceberg), as the Onvio one
    /// (꽇.FabricaContextoNotificaContabil's settings) under its own name, which is not in the project.
    /// </summary>
    public class IcebergClientWebSocketConnection : 꽇.FabricaContextoNotificaContabil, 꽒.IFabricaConfiguracaoWebSocket
    {
        public new string 꽀()
        {
            throw new System.NotSupportedException("O nome do canal WebSocket do Iceberg não faz parte do projeto.");
        }
    }
}
