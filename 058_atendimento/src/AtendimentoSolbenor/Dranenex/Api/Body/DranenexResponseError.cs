/*
 * Maps the JSON error body that the remote API returns on failed calls. DranenexRequester parses
 * it for any general failure that has response content, and shows Message to the user.
 * Details.Body lists one entry per rejected item, each with a message, the path of keys leading to
 * it, a type code and a Context holding label, key and offending value.
 */
using Newtonsoft.Json;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexResponseError
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("statusCode")]
        public long StatusCode { get; set; }
        [JsonProperty("error")]
        public string Error { get; set; }
        [JsonProperty("details")]
        public Details Details { get; set; }
    }



    public class Details
    {
        [JsonProperty("body")]
        public Body[] Body { get; set; }
    }



    public class Body
    {
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("path")]
        public string[] Path { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("context")]
        public Context Context { get; set; }
    }



    public class Context
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
