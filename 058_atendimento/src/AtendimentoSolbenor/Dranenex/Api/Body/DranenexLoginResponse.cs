/*
 * Holds the token that DranenexRequester caches and sends as its Authorization header.
 */
using Newtonsoft.Json;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexLoginResponse
    {
        [JsonProperty("token")]
        public string isToken { get; set; }
    }
}
