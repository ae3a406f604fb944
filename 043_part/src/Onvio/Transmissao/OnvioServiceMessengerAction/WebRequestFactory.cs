namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// Builds the chatbot's requests: address, method and body, and the bearer token when the
    /// header token has one.
    /// </summary>
    public class WebRequestFactory
    {
        public HttpRequest CreateRequest(string url, string body, HttpRequest.EMethod method, HeaderToken headerToken)
        {
            HttpRequest request = new HttpRequest(url, method);
            request.PostData = body ?? string.Empty;
            if (headerToken != null && !string.IsNullOrEmpty(headerToken.Token()))
            {
                request.addHeader("Authorization", "Bearer " + headerToken.Token());
            }
            return request;
        }
    }
}
