/*
 * Base helpers for RequisicaoRESTFul calls: joining a base URL with an endpoint, and executing a
 * request whose body is returned only on HTTP 200, as text or decoded from JSON.
 */
using Newtonsoft.Json;
using System.Net;

namespace atendimento.Solbenor
{
    public class HttpRequester
    {
        public RequisicaoRESTFul NewRestRequest(string baseUrl, string endpoint, RequisicaoRESTFul.EMethod method)
        {
            // Strips one trailing slash from the base and one leading slash from the endpoint, so
            // "base/" with "/auth/token" and "base" with "auth/token" both give "base/auth/token".
            if (baseUrl.EndsWith("/"))
                baseUrl = baseUrl.Substring(0, baseUrl.Length - 1);
            if (endpoint.StartsWith("/"))
                endpoint = endpoint.Substring(1);

            var restRequest = new RequisicaoRESTFul($"{baseUrl}/{endpoint}", method);
            
            return restRequest;
        }

        public HttpStatusCode GetDataString(RequisicaoRESTFul request, out string responseString)
        {
            responseString = "";
            
            var response = request.ExecutaRequisicao("");

            // Only 200 fills the string; 201, 204 and errors return "" along with their status
            // code.
            if (response.StatusCode == HttpStatusCode.OK)
                responseString = response.Conteudo;

            return response.StatusCode;
        }

        public T GetDataObjectFromJson<T>(RequisicaoRESTFul request, out HttpStatusCode statusRequisicao)
        {
            var result = GetDataString(request, out var json);
            statusRequisicao = result;
            
            // Any status other than 200 yields default(T), null for reference types, so callers
            // must check statusRequisicao rather than the result.
            if (result == HttpStatusCode.OK)
                return JsonConvert.DeserializeObject<T>(json);

            return default(T);
        }
    }
}
