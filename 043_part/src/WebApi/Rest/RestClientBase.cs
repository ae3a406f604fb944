namespace Rest
{
    /// <summary>
    /// Base of the web API clients (ApiClient, WebServiceClient). Written from its callers: a
    /// request is the base address followed by the path, with the method given.
    /// </summary>
    public abstract class RestClientBase
    {
        protected RestRequest CreateRequest(string url, string path, RestRequest.EMethod method)
        {
            return new RestRequest(url + path, method);
        }
    }
}
