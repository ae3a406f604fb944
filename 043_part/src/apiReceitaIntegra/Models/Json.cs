using apiReceitaIntegra.Models.Lgpd;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The JSON bodies of the Receita Integra LGPD API: the credential update and its return to the
    /// accountant, the assisted assessment request and its answer, the session's token and the id
    /// a request returns. Written from the repository's calls; the API's field names are not in the
    /// checkout, so they are read from TextosReceitaIntegra (not in the project), and fail there.
    /// </summary>
    public static class Json
    {
        public static string UpdateCredential(string cpfCnpj, string arquivoPfxBase64, string senha)
        {
            JObject corpo = new JObject();
            corpo[TextosReceitaIntegra.CAMPO_CPF_CNPJ] = cpfCnpj;
            corpo[TextosReceitaIntegra.CAMPO_ARQUIVO_PFX] = arquivoPfxBase64;
            corpo[TextosReceitaIntegra.CAMPO_SENHA] = senha;
            return corpo.ToString(Formatting.None);
        }

        public static string UpdateCredentialBack(string cpfCnpj)
        {
            JObject corpo = new JObject();
            corpo[TextosReceitaIntegra.CAMPO_CPF_CNPJ] = cpfCnpj;
            return corpo.ToString(Formatting.None);
        }

        /// <summary>
        /// The client's CPF/CNPJ value held in the assessment's JSON column; empty for an empty
        /// column, null when the text is not a JSON object or has no such value.
        /// </summary>
        public static string ConvertApuracaoAssistidaJSONToValorCpfCnpjCliente(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return string.Empty;
            }
            JObject objeto = Ler(json);
            return objeto == null ? null : (string)objeto[TextosReceitaIntegra.CAMPO_CPF_CNPJ_CLIENTE];
        }

        public static string ApuracaoAssistida(string json)
        {
            JObject corpo = new JObject();
            corpo[TextosReceitaIntegra.CAMPO_CPF_CNPJ_CLIENTE] = ConvertApuracaoAssistidaJSONToValorCpfCnpjCliente(json);
            return corpo.ToString(Formatting.None);
        }

        /// <summary>
        /// The census answer (as JSON text) and the control number of an assisted assessment's
        /// answer; false when the body is not a JSON object or carries no control number.
        /// </summary>
        public static bool ConvertApuracaoAssistidaResponse(string body, out string jsonCenso, out string controlNumber)
        {
            jsonCenso = null;
            controlNumber = null;
            JObject objeto = Ler(body);
            if (objeto == null)
            {
                return false;
            }
            controlNumber = (string)objeto[TextosReceitaIntegra.CAMPO_NUMERO_CONTROLE];
            JToken censo = objeto[TextosReceitaIntegra.CAMPO_CENSO];
            jsonCenso = censo == null ? null : censo.ToString(Formatting.None);
            return !string.IsNullOrEmpty(controlNumber);
        }

        public static string ReadUploadId(string body)
        {
            JObject objeto = Ler(body);
            return objeto == null ? null : (string)objeto[TextosReceitaIntegra.CAMPO_ID_RETORNO];
        }

        public static string Login(string usuario, string senha)
        {
            JObject corpo = new JObject();
            corpo[TextosReceitaIntegra.CAMPO_USUARIO] = usuario;
            corpo[TextosReceitaIntegra.CAMPO_SENHA_USUARIO] = senha;
            return corpo.ToString(Formatting.None);
        }

        public static string RefreshToken(string refreshToken)
        {
            JObject corpo = new JObject();
            corpo[TextosReceitaIntegra.CAMPO_REFRESH_TOKEN] = refreshToken;
            return corpo.ToString(Formatting.None);
        }

        /// <summary>The session a login or renewal answered with; null when it carries no access token.</summary>
        public static Token ReadToken(string body)
        {
            JObject objeto = Ler(body);
            if (objeto == null || string.IsNullOrEmpty((string)objeto[TextosReceitaIntegra.CAMPO_ACCESS_TOKEN]))
            {
                return null;
            }
            return new Token
            {
                AccessToken = (string)objeto[TextosReceitaIntegra.CAMPO_ACCESS_TOKEN],
                RefreshToken = (string)objeto[TextosReceitaIntegra.CAMPO_REFRESH_TOKEN]
            };
        }

        private static JObject Ler(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            try
            {
                return JToken.Parse(json) as JObject;
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }
    }
}
