/*
 * JSON model of one benefit, holding its type and amount as strings.
 */
using Newtonsoft.Json;

namespace TorreTro_cSharp
{
    public class Benefit
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("amount")]
        public string Amount { get; set; }
    }
}
