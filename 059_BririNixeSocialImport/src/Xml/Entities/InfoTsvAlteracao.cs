/*
 * Body of EvtTSVAltContr: dtAlteracao and natAtividade as strings, plus an optional
 * InfoComplementares block that stays null when absent.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoTsvAlteracao
    {
        [JsonProperty("dtAlteracao")]
        public string DtAlteracao { get; set; }
        [JsonProperty("natAtividade")]
        public string NatAtividade { get; set; }
        [JsonProperty("infoComplementares")]
        public InfoComplementares InfoComplementares { get; set; }
    }
}
