/*
 * Extends HttpRequester with long-token authentication and JSON helpers for the integration
 * services. Every helper builds its request through the four-argument NewRestRequest, which adds
 * the Authorization header when a token is given. The helpers then run the request and map the
 * status to a bool. The post and delete helpers hand the raw response back even on failure, so
 * callers can read error bodies. PostJsonData is the only helper that deserializes the response
 * and the only one that throws, on a 500.
 */
using atendimento.Solbenor.Comunicacao.Session;
using Newtonsoft.Json;
using System.Net;
using atendimento.Enums;

namespace atendimento.Solbenor
{
    public class SolbenorHttpRequester : HttpRequester
    {
        /// <summary>
        /// Overload of the base three-argument builder. The header value is "UDSLongToken "
        /// followed by longToken formatted through string.Format.
        /// </summary>
        public RequisicaoRESTFul NewRestRequest(string baseUrl, string endpoint, RequisicaoRESTFul.EMethod method, OnvioLongToken longToken = null)
        {
            var request = base.NewRestRequest(baseUrl, endpoint, method);

            if (longToken != null)
                request.addHeader(SolbenorConstants.AuthorizationHeader,
                    string.Format("{0} {1}", SolbenorConstants.AuthorizationHeaderProperty, longToken));

            return request;
        }

        /// <summary>
        /// True only for 200 OK. The response body is ignored.
        /// </summary>
        public bool GetData(string baseUrl, string endpoint, OnvioLongToken longToken)
        {
            var restReq = NewRestRequest(baseUrl, endpoint, RequisicaoRESTFul.EMethod.GET, longToken);

            var restRes = restReq.ExecutaRequisicao(string.Empty);

            return restRes.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Sets the JSON content type, then defers reading and deserializing to the base
        /// GetDataObjectFromJson. The status comes back through statusRequisicao.
        /// </summary>
        public T GetDataObject<T>(string baseUrl, string endpoint, OnvioLongToken longToken, out HttpStatusCode statusRequisicao)
        {
            var restReq = NewRestRequest(baseUrl, endpoint, RequisicaoRESTFul.EMethod.GET, longToken);
            restReq.ContentType = "application/json";

            var retorno = GetDataObjectFromJson<T>(restReq, out statusRequisicao);

            return retorno;
        }

        /// <summary>
        /// Serializes data with Newtonsoft and sends it with the given encoding, iso-8859-1 by
        /// default, plus the fixed user agent and any extra headers.
        /// </summary>
        public bool PostJsonData<T>(string baseUrl, string endpoint, object data, out T responseObject, out HttpStatusCode responseStatusCode, OnvioLongToken longToken = null, WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1") where T : new()
        {
            var restReq = NewRestRequest(baseUrl, endpoint, RequisicaoRESTFul.EMethod.POST, longToken);
            restReq.ContentType = "application/json";
            restReq.PostData = JsonConvert.SerializeObject(data);
            restReq.UserAgent = SolbenorConstants.USER_AGENT;
            restReq.EncodingPost = asEncodingPost;
            if (aAdditionalHeaders != null)
            {
                restReq.Headers.Add(aAdditionalHeaders);
            }

            var result = restReq.ExecutaRequisicao("");
            responseStatusCode = result.StatusCode;
            switch (result.StatusCode)
            {
                // 200, 201 and 202 deserialize Conteudo into T. A 500 throws without setting
                // responseObject. Every other status returns false with default(T).
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    responseObject = JsonConvert.DeserializeObject<T>(result.Conteudo);
                    return true;
                case HttpStatusCode.InternalServerError:
                    throw new SolbenorSendDataException("Erro enviando dados para: " + baseUrl);
                default:
                    responseObject = default(T);
                    return false;
            }
                
        }

        /// <summary>
        /// The body is data.ToString(), so data must already be a JSON string. An object without
        /// its own ToString would send its type name. The encoding is always utf-8.
        /// </summary>
        public bool PostJsonDataString(string baseUrl, string endpoint, object data, out RequisicaoRESTFulResposta responseObject, out HttpStatusCode responseStatusCode, OnvioLongToken longToken = null)
        {
            responseObject = null;
            var retorno = false;

            var restReq = NewRestRequest(baseUrl, endpoint, RequisicaoRESTFul.EMethod.POST, longToken);
            restReq.ContentType = "application/json";
            restReq.EncodingPost = "utf-8";
            restReq.PostData = data.ToString();

            var result = restReq.ExecutaRequisicao("");
            responseStatusCode = result.StatusCode;

            // Only 200, 201 and 202 count as success. On any other status the raw response is
            // still returned through responseObject.
            switch (result.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    responseObject = result;
                    retorno = true;

                    break;
                default:
                    try
                    {
                        responseObject = result;
                    }
                    catch
                    {
                        // ignored
                    }

                    retorno = false;

                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Sends no body. data is appended as a path segment, so endpoint "/x" with data "abc"
        /// requests "/x/abc".
        /// </summary>
        public bool DeleteJsonDataString(string baseUrl, string endpoint, object data, out RequisicaoRESTFulResposta responseObject, out HttpStatusCode responseStatusCode, OnvioLongToken longToken = null)
        {
            responseObject = null;
            var retorno = false;

            var backupEndpoint = endpoint + "/" + data.ToString();

            var restReq = NewRestRequest(baseUrl, backupEndpoint, RequisicaoRESTFul.EMethod.DELETE, longToken);
            restReq.ContentType = "application/json";
            restReq.EncodingPost = "utf-8";
            var result = restReq.ExecutaRequisicao("");
            responseStatusCode = result.StatusCode;

            // Unlike the post helper, 204 NoContent also counts as success here. 203 and every
            // other status return false, with the raw response kept.
            switch (result.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NoContent:
                    responseObject = result;
                    retorno = true;

                    break;
                case HttpStatusCode.NonAuthoritativeInformation:
                default:
                    try
                    {
                        responseObject = result;
                    }
                    catch
                    {
                        // ignored
                    }

                    retorno = false;

                    break;
            }

            return retorno;
        }
    }
}
