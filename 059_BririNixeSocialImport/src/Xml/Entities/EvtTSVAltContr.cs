/*
 * TSV change event that identifies the worker with IdeTrabSemVinculo instead of IdeVinculo. It
 * carries the change data in infoTSVAlteracao, plus the event Id from the @Id attribute.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class EvtTSVAltContr
    {
        [JsonProperty("ideEvento")]
        public IdeEvento IdeEvento { get; set; }
        [JsonProperty("ideEmpregador")]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("ideTrabSemVinculo")]
        public IdeTrabSemVinculo IdeTrabSemVinculo { get; set; }
        [JsonProperty("infoTSVAlteracao")]
        public InfoTsvAlteracao InfoTSVAlteracao { get; set; }
        [JsonProperty("@Id")]
        public string Id { get; set; }
    }
}
