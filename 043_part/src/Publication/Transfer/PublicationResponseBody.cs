namespace Transfer
{
    /// <summary>The body of the server's answer: the id of the existing resource and its delete path.</summary>
    public class PublicationResponseBody
    {
        public string Id { get; set; }

        public string DeletePath { get; set; }
    }
}
