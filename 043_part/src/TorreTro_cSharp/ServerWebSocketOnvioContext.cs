namespace atendimento.Transmissao.WebSocket.Onvio.FrameWork.Models
{
    /// <summary>
    /// The notice read from the Onvio and Iceberg sockets: the service's notice 꽇.MensagemNotificaContabil (type, message
    /// type and id, content and root), under the name the starters give it.
    /// </summary>
    public class ServerWebSocketOnvioContext : 꽇.MensagemNotificaContabil
    {
    }
}
