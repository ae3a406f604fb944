/*
 * TSV end event with the same identification layout as EvtTSVAltContr, keyed by IdeTrabSemVinculo.
 * Its data sits in infoTSVTermino, and its Id comes from the @Id attribute.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class EvtTSVTermino
    {
        [JsonProperty("ideEvento")]
        public IdeEvento IdeEvento { get; set; }
        [JsonProperty("ideEmpregador")]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("ideTrabSemVinculo")]
        public IdeTrabSemVinculo IdeTrabSemVinculo { get; set; }
        [JsonProperty("infoTSVTermino")]
        public InfoTsvTermino InfoTSVTermino { get; set; }
        [JsonProperty("@Id")]
        public string Id { get; set; }
    }
}
