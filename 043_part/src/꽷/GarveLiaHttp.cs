using 꽫;
using System.Net;

namespace 꽷
{
    /// <summary>
    /// Builds and sends keyed requests; a 500 in the generic Post throws, while other failures come
    /// back as false with the status code.
    /// </summary>
    public class GarveLiaHttp : ClienteHttpBase
    {
        public 꽀.RequisicaoRestServico CreateRequest(string endpoint, string token, 꽀.RequisicaoRestServico.EMethod method, 꽫.ChaveAutorizacao idAgencyKeys = null)
        {
            꽀.RequisicaoRestServico webRequestModel = base.꽀(endpoint, token, method);

            // Without keys, the request is sent with no key header.
            if (idAgencyKeys != null)
            {
                // The header value is built by formatting the key object, so its string form must
                // be what the service expects.
                webRequestModel.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), idAgencyKeys));
            }

            return webRequestModel;
        }

        /// <summary>
        /// Checa se o sistema está funcionando.
        /// </summary>
        /// <param name="url">URL do Garvelia.</param>
        /// <param name="token">Caminho da chamada de status.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o Garvelia.</param>
        /// <returns>Caso seja true esta em funcionamento, caso false está indisponível</returns>
        public bool IsOnline(string url, string token, 꽫.ChaveAutorizacao idAgencyKeys) =>
            this.CreateRequest(url, token, global::꽀.RequisicaoRestServico.EMethod.GET, idAgencyKeys).Enviar(string.Empty).GetStatusCode() == HttpStatusCode.OK;

        /// <summary>
        /// Faz um GET positivo para o endpoint desejado configurado no sistema GarveLia.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno.</typeparam>
        /// <param name="url">URL do garvelia.</param>
        /// <param name="dataPath">Caminho onde será concatenado com as configurações de URL para montar a chamada.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o Garvelia.</param>
        /// <param name="responseStatusCode">HttpStatusCode da chamada do GarveLia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Objeto com o reorno do GET realizado no sistema GarveLia.</returns>
        public T Get<T>(string url, string dataPath, 꽫.ChaveAutorizacao idAgencyKeys, out HttpStatusCode responseStatusCode, WebHeaderCollection headers = null)
        {
            // Monta a requisição
            var request = this.CreateRequest(url, dataPath, global::꽀.RequisicaoRestServico.EMethod.GET, idAgencyKeys);
            // Headers are set before the extra headers are added, so the caller's headers go onto
            // the same collection.
            request.SetUserAgent(꽫꽈.꽀());

            if (headers != null)
            {
                // Add with a WebHeaderCollection appends entries and does not remove any already
                // present.
                request.GetHeaders().Add(headers);
            }

            request.SetContentType(a.gv.꽋꽽());

            // Recebe a resposta após chamada ao Garvelia
            return this.꽀<T>(request, out responseStatusCode);
        }

        /// <summary>
        /// Faz um POST positivo para o endpoint desejado configurado no sistema GarveLia.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno.</typeparam>
        /// <param name="url">URL do Garvelia.</param>
        /// <param name="dataPath">Caminho onde será concatenado com as configurações de URL para montar a chamada.</param>
        /// <param name="body">Objeto com os dados que serão enviados ao Garvelia.</param>
        /// <param name="data">Retorno do Garvelia.</param>
        /// <param name="responseStatusCode">HttpStatusCode da chamada do GarveLia.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o Garvelia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <param name="encoding">Encoding da requisção.</param>
        /// <returns>True se a chamada de POST dê certo, false se ocorra algum erro em qualquer ponto.</returns>
        public bool Post<T>(
            string url,
            string dataPath,
            object body,
            out T data,
            out HttpStatusCode responseStatusCode,
            꽫.ChaveAutorizacao idAgencyKeys = null,
            WebHeaderCollection headers = null,
            string encoding = "iso-8859-1") where T : new()
        {
            var request = this.CreateRequest(url, dataPath, global::꽀.RequisicaoRestServico.EMethod.POST, idAgencyKeys);
            request.SetContentType(a.gv.꽋꽽());

            // The body is serialized with default Json.NET settings.
            request.SetPostData(Newtonsoft.Json.JsonConvert.SerializeObject(body));

            request.SetUserAgent(꽫꽈.꽀());

            // The encoding name, which defaults to iso-8859-1, is applied to the request.
            request.SetEncodingPost(encoding);

            if (headers != null)
            {
                request.GetHeaders().Add(headers);
            }

            var response = request.Enviar(a.gv.꽵());

            // Atribui o status code do retorno da chamada do Garvelia à variável responseStatusCode
            responseStatusCode = response.GetStatusCode();

            switch (response.GetStatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    // An empty success body gives null for class types from DeserializeObject,
                    // even though T has a constructor.
                    data = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.GetConteudo());
                    return true;
                case HttpStatusCode.InternalServerError:
                    // A 500 throws, so retry loops that only look at 503 never see this status.
                    throw new GarveLiaApiException(a.gv.꽜꽙() + url);
                case HttpStatusCode.ServiceUnavailable:
                    data = default(T);
                    return false;
            }

            // Every other status, including 401, returns false with data left default.
            data = default(T);
            return false;
        }

        /// <summary>
        /// Faz um POST positivo para o endpoint desejado configurado no sistema GarveLia.
        /// </summary>
        /// <param name="url">URL do Garvelia.</param>
        /// <param name="dataPath">Caminho onde será concatenado com as configurações de URL para montar a chamada.</param>
        /// <param name="body">Dados que serão enviados ao Garvelia.</param>
        /// <param name="data">Retorno do Garvelia.</param>
        /// <param name="responseStatusCode">HttpStatusCode da chamada do GarveLia.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o Garvelia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>True se a chamada de POST dê certo, false se ocorra algum erro em qualquer ponto.</returns>
        public bool Post(
            string url,
            string dataPath,
            object body,
            out 꽀.RespostaRestServico data,
            out HttpStatusCode responseStatusCode,
            꽫.ChaveAutorizacao idAgencyKeys = null,
            WebHeaderCollection headers = null)
        {
            data = null;

            var request = this.CreateRequest(url, dataPath, global::꽀.RequisicaoRestServico.EMethod.POST, idAgencyKeys);
            request.SetContentType(a.gv.꽋꽽());
            request.SetEncodingPost(a.gv.꼴꾕());
            request.SetUserAgent(꽫꽈.꽀());

            // The body goes out as ToString(), with no JSON serialization.
            request.SetPostData(body.ToString());

            if (headers != null)
            {
                request.GetHeaders().Add(headers);
            }

            var response = request.Enviar(a.gv.꽵());

            // Atribui o status code do retorno da chamada do Garvelia à variável responseStatusCode
            responseStatusCode = response.GetStatusCode();

            switch (response.GetStatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    // Existem alguns retornos de sucesso do Garvelia que retornam string.Empty
                    // Para estas situações, iremos apenas atribuir o valor de sucesso.
                    data = response;
                    return true;
                case HttpStatusCode.ServiceUnavailable:
                    return false;
                default:
                    try
                    {
                        // The raw response is handed back even on failure, so the caller can read
                        // the error body.
                        data = response;
                    }
                    catch
                    {
                    }

                    return false;
            }
        }

        /// <summary>
        /// Faz um DELETE positivo para o endpoint desejado configurado no sistema GarveLia.
        /// </summary>
        /// <param name="url">URL do Garvelia.</param>
        /// <param name="dataPath">Caminho onde será concatenado com as configurações de URL para montar a chamada.</param>
        /// <param name="body">Identificador concatenado ao caminho da chamada.</param>
        /// <param name="data">Retorno do Garvelia.</param>
        /// <param name="responseStatusCode">HttpStatusCode da chamada do GarveLia.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o Garvelia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>True se a chamada de DELETE dê certo, false se ocorra algum erro em qualquer ponto.</returns>
        public bool Delete(
            string url,
            string dataPath,
            object body,
            out 꽀.RespostaRestServico data,
            out HttpStatusCode responseStatusCode,
            꽫.ChaveAutorizacao idAgencyKeys = null,
            WebHeaderCollection headers = null)
        {
            data = null;

            // O Garvelia requisita que o body seja enviado como url. ex www.test.com/path/564asdqwe
            var endpoint = dataPath + a.gv.꼻꽲() + body.ToString();

            var request = this.CreateRequest(url, endpoint, global::꽀.RequisicaoRestServico.EMethod.DELETE, idAgencyKeys);
            request.SetContentType(a.gv.꽋꽽());

            request.SetUserAgent(꽫꽈.꽀());

            request.SetEncodingPost(a.gv.꼴꾕());

            if (headers != null)
            {
                request.GetHeaders().Add(headers);
            }

            var response = request.Enviar(a.gv.꽵());

            // Atribui o status code do retorno da chamada do Garvelia à variável responseStatusCode
            responseStatusCode = response.GetStatusCode();

            switch (response.GetStatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                // Unlike the POST overloads, DELETE also treats 204 as success.
                case HttpStatusCode.NoContent:
                    // Existem alguns retornos de sucesso do Garvelia que retornam string.Empty
                    // Para estas situações, iremos apenas atribuir o valor de sucesso.
                    data = response;
                    return true;
                case HttpStatusCode.ServiceUnavailable:
                    return false;
                default:
                    try
                    {
                        data = response;
                    }
                    catch
                    {
                    }

                    return false;
            }
        }
    }
}
