namespace Rest
{
    /// <summary>
    /// The headers IntegrationService hands to WebServiceClient.Send: a HeaderCollection under the
    /// name that caller uses.
    /// </summary>
    public class RequestHeaders : HeaderCollection
    {
    }
}
