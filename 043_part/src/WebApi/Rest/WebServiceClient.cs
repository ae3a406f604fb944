using System;
using Modelos;

namespace Rest
{
    /// <summary>
    /// Client of the integration web service (IntegrationService). Written from its caller: a POST
    /// (post = true) or GET of the path under the service's address with the headers given; success
    /// is a 2xx answer, the HTTP status is the result's code and the answer's body its message (the
    /// caller reads the JWT and the validation from the message).
    /// </summary>
    public class WebServiceClient : RestClientBase
    {
        private readonly string serviceUrl;

        public WebServiceClient(string serviceUrl)
        {
            this.serviceUrl = serviceUrl;
        }

        public Result Send(string path, string body, RequestHeaders headers, bool post = false)
        {
            Result result = new Result(false);
            try
            {
                RestRequest request = CreateRequest(serviceUrl, path, post ? RestRequest.EMethod.POST : RestRequest.EMethod.GET);
                foreach (Header header in headers.Items())
                {
                    request.AddHeader(header.Name(), header.Value());
                }
                request.SetBody(body);
                RestResponse response = request.Execute(string.Empty);
                int status = (int)response.StatusCode();
                result.SetStatusCode(status);
                result.SetMessage(response.Content());
                result.SetSuccess(status >= 200 && status < 300);
            }
            catch (Exception exception)
            {
                result.SetMessage(exception.Message);
            }
            return result;
        }
    }
}
