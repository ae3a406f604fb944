/*
 * Maps the JSON access_token field onto the UserToken property.
 */
using Newtonsoft.Json;

namespace Dominio.Modelo.DorleVex
{
    public class Token
    {
        [JsonProperty("access_token")]
        public string UserToken { get; set; }
    }
}
