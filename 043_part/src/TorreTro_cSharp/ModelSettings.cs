/*
 * JSON model of a client's settings: whether it is enabled, and a nullable date of first enabling.
 */
using Newtonsoft.Json;
using System;

namespace TorreTro_cSharp
{
    public class ModelSettings
    {
        [JsonProperty("clientId")]
        public string ClientId { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        [JsonProperty("firstEnabledOn")]
        public DateTime? FirstEnabledOn { get; set; }         
    }
}
