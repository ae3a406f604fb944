/*
 * Termination event: the Id attribute, the event, employer and link identification, and the
 * infoDeslig block that holds the details and repeatable lists.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class EvtDeslig
    {
        [JsonProperty("@Id")]
        public string Id { get; set; }
        [JsonProperty("ideEvento")]
        public IdeEvento IdeEvento { get; set; }
        [JsonProperty("ideEmpregador")]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("ideVinculo")]
        public IdeVinculo IdeVinculo { get; set; }
        [JsonProperty("infoDeslig")]
        public InfoDeslig InfoDeslig { get; set; }

    }
}
