/*
 * Root object of a deserialized document, with one property per supported event key plus the
 * @xmlns attribute and Signature. Each event property stays null unless its key is present, so the
 * event kind shows as whichever property is non-null.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class ESocial
    {
        [JsonProperty("@xmlns")]
        public string Xmlns { get; set; }
        [JsonProperty("evtAdmissao")]
        public EvtAdmissao EvtAdmissao { get; set; }
        [JsonProperty("evtAltContratual")]
        public EvtAltContratual EvtAltContratual { get; set; }
        [JsonProperty("evtAltCadastral")]
        public EvtAltCadastral EvtAltCadastral { get; set; }
        [JsonProperty("evtTSVInicio")]
        public EvtTSVInicio EvtTSVInicio { get; set; }
        [JsonProperty("evtTSVTermino")]
        public EvtTSVTermino EvtTSVTermino { get; set; }
        [JsonProperty("evtTSVAltContr")]
        public EvtTSVAltContr EvtTSVAltContr { get; set; }
        [JsonProperty("Signature")]
        public Signature Signature { get; set; }
    }
}
