namespace Onvio
{
    /// <summary>
    /// The JSON envelope of a warning's body (OnvioPublicationProcessor.RegisterWarning), written
    /// from that caller: its data.
    /// </summary>
    public class RequestEnvelope<T>
    {
        public T Data { get; set; }
    }
}
