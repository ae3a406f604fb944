namespace TorreTro_cSharp
{
    /// <summary>
    /// The check run before the Iceberg socket connects: the service's gate 꽇.VerificacaoConexaoIceberg (registers the
    /// IcebergWebSocket destination, refuses a blocked one).
    /// </summary>
    public class IcebergWebSocketMessageHandle : 꽇.VerificacaoConexaoIceberg
    {
    }
}
