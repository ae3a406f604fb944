namespace Transport
{
    /// <summary>
    /// The content of a message envelope (Messages.EventMessage.Body): the service's notice content
    /// 꽒.ConteudoMensagemWebSocket.
    /// </summary>
    public class MessageBody : 꽒.ConteudoMensagemWebSocket
    {
    }
}
