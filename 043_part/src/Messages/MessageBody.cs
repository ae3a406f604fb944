namespace Transport
{
    /// <summary>
    /// The content of a message envelope (Messages.EventMessage.Body): the service's notice content
    /// 꽒.꽒꽩.
    /// </summary>
    public class MessageBody : 꽒.꽒꽩
    {
    }
}
