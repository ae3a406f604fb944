namespace TorreTro_cSharp
{
    /// <summary>
    /// The client socket of the Iceberg channel: the service's factory 꽇.FabricaClienteIceberg (as the Onvio one, plus
    /// the authorization header built from the channel's secret, as the banking clients send it).
    /// </summary>
    public class IcebergWebSocketSendReceiveStrategy : 꽇.FabricaClienteIceberg
    {
    }
}
