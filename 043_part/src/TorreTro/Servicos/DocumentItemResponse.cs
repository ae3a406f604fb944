/*
 * Wraps a single DocumentItem in an envelope with an API version and id, matching JSON whose data
 * key holds the item.
 */
using Newtonsoft.Json;
using System.ServiceProcess;
using TorreTro.Servicos;

namespace TorreTro.Servicos
{
    public class DocumentItemResponse
    {
        [JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("data")]
        public DocumentItem Data { get; set; }
    }
}
