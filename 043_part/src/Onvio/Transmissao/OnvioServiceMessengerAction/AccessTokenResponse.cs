/*
 * Holds an access token that Json.NET reads from the JSON field "token" and exposes as
 * access_token.
 */
using Newtonsoft.Json;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    public class AccessTokenResponse
    {
        private string accessToken;

        [JsonProperty("token")]
        public string access_token { get => accessToken; set => accessToken = value; }
    }
}
