/*
 * TSV start event. Unlike EvtTSVAltContr and EvtTSVTermino, it embeds a full Trabalhador block
 * rather than IdeTrabSemVinculo, next to infoTSVInicio and @Id.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class EvtTSVInicio
    {
        [JsonProperty("ideEvento")]
        public IdeEvento IdeEvento { get; set; }
        [JsonProperty("ideEmpregador")]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("trabalhador")]
        public Trabalhador Trabalhador { get; set; }
        [JsonProperty("infoTSVInicio")]
        public InfoTsvInicio InfoTsvInicio { get; set; }
        [JsonProperty("@Id")]
        public string Id { get; set; }
    }
}
