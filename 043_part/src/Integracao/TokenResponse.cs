/*
 * Holds the token read from the JSON "token" field of an access-key response.
 */
using Newtonsoft.Json;

namespace Integracao
{
    public class TokenResponse
    {
        [JsonProperty("token")]
        public string Token
        {
            get => token;
            set => token = value;
        }

        private string token;
    }
}
