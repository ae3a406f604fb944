/*
 * Maps the JSON object for one integration credential onto a class that Newtonsoft.Json reads and
 * writes through the camelCase names given in each JsonProperty.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace 꾈
{
    public class CredencialIntegracao
    {
        /// <summary>
        /// Newtonsoft.Json consults DefaultValue only under a non-default DefaultValueHandling
        /// setting; otherwise absent properties leave the strings null and Enabled false.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }

        [DefaultValue("")]
        [JsonProperty("changed")]
        public string Changed { get; set; }

        [DefaultValue("")]
        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [DefaultValue("")]
        [JsonProperty("created")]
        public string Created { get; set; }

        [DefaultValue("false")]
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [DefaultValue("")]
        [JsonProperty("id")]
        public string Id { get; set; }

        [DefaultValue("")]
        [JsonProperty("integrationKey")]
        public string IntegrationKey { get; set; }

        [DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
