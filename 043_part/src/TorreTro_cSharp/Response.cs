/*
 * Wrapper for a JSON response whose data object carries a client id, an event id read from the key
 * id, and a message.
 */
using Newtonsoft.Json;

namespace TorreTro_cSharp
{
    public class Response
    {
        [JsonProperty("data")]
        public ResponsePayload Data { get; set; }
    }
    public class ResponsePayload
    {
        [JsonProperty("clientId")]
        public string ClientId { get; set; }
        [JsonProperty("id")]
        public string EventId { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
