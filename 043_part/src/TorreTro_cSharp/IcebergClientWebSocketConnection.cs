namespace TorreTro_cSharp
{
    /// <summary>
    /// The Iceberg socket's channel for the starter (WebSocketOnvioIceberg), as the Onvio one
    /// (꽇.꽇꼠's settings) under its own name (the starters' hidden table).
    /// </summary>
    public class IcebergClientWebSocketConnection : 꽇.꽇꼠, 꽒.꽒꽗
    {
        public new string 꽀()
        {
            return VariaveisGlobaisConstantes.CANAL_ICEBERG;
        }
    }
}
