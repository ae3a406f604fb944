/*
 * Contract-change event made of the event, employer and link identification blocks, the
 * altContratual body, and the Id attribute bound from @Id.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class EvtAltContratual
    {
        [JsonProperty("ideEvento")]
        public IdeEvento IdeEvento { get; set; }
        [JsonProperty("ideEmpregador")]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("ideVinculo")]
        public IdeVinculo IdeVinculo { get; set; }
        [JsonProperty("altContratual")]
        public AltContratual AltContratual { get; set; }
        [JsonProperty("@Id")]
        public string Id { get; set; }
    }
}
