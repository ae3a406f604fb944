using System;
using Modelos;
using Rest;

namespace Autenticacao
{
    /// <summary>
    /// Calls the gateway with a credential (ApiClient.GetGatewayData). Written from its caller.
    /// Send carries the credential's token as a Bearer Authorization and hands back the RestResponse
    /// as the result's data. Where the gateway credential is kept is not in the checkout, so
    /// GetCredential reports that no credential is known (the caller then returns its failure).
    /// </summary>
    public class TokenService
    {
        public Result GetCredential()
        {
            Result result = new Result(false);
            result.SetMessage("Credencial do gateway: a origem da credencial não faz parte do projeto.");
            return result;
        }

        public Result Send(string url, RestRequest.EMethod method, Credential credential, string path, string body, string parameters, string contentType)
        {
            Result result = new Result(false);
            try
            {
                RestRequest request = new RestRequest(url + path, method);
                request.AddHeader(Recursos.Textos.Authorization(), Recursos.Textos.Bearer() + credential.Token().ToString());
                request.SetBody(body);
                request.SetContentType(contentType);
                request.SetAccept(contentType);
                RestResponse response = request.Execute(parameters);
                result.SetStatusCode((long)(int)response.StatusCode());
                result.SetData(response);
                result.SetSuccess(true);
            }
            catch (Exception exception)
            {
                result.SetMessage(exception.Message);
            }
            return result;
        }
    }
}
