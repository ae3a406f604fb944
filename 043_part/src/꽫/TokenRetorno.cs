using Newtonsoft.Json;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): the management API's login answer, whose Result
    /// carries the token after a four-character prefix.
    /// </summary>
    public class TokenRetorno
    {
        [JsonProperty("result")]
        public string Result { get; set; }
    }
}
