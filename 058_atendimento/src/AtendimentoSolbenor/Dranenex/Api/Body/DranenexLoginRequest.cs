/*
 * Credential pair that DranenexRequester's login step posts to the token endpoint to obtain a
 * bearer token.
 */
using Newtonsoft.Json;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexLoginRequest
    {
        [JsonProperty("client_id")]
        public string isClientID { get; set; }
        [JsonProperty("client_secret")]
        public string isClientSecret { get; set; }
    }
}
