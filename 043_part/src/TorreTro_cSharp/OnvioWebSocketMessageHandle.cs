namespace TorreTro_cSharp
{
    /// <summary>
    /// The check run before the Onvio socket connects: the service's gate 꽇.VerificacaoConexaoOnvio (registers the
    /// OnvioWebSocket destination, refuses a blocked one).
    /// </summary>
    public class OnvioWebSocketMessageHandle : 꽇.VerificacaoConexaoOnvio
    {
    }
}
