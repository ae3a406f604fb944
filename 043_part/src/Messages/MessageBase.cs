namespace Transport
{
    /// <summary>
    /// Base of the message envelopes (Messages.EventMessage), written from it: the envelope holds
    /// all its fields itself.
    /// </summary>
    public abstract class MessageBase
    {
    }
}
