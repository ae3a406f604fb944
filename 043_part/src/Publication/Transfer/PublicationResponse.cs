namespace Transfer
{
    /// <summary>
    /// The server's answer to a record's send (OnvioPublicationProcessor: Response().Body.Id and
    /// .DeletePath on a conflict), written from that caller; empty until a sender fills it.
    /// </summary>
    public class PublicationResponse
    {
        public PublicationResponseBody Body { get; set; } = new PublicationResponseBody();
    }
}
