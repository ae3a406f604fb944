/*
 * One detVerbas line item, which IdeEstabLot collects into a list through EsocialConverter.
 * qtdRubr, fatorRubr and vrRubr stay strings, so any arithmetic needs parsing first.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class DetVerba
    {
        [JsonProperty("codRubr")]
        public string CodRubr { get; set; }
        [JsonProperty("ideTabRubr")]
        public string IdeTabRubr { get; set; }
        [JsonProperty("qtdRubr")]
        public string QtdRubr { get; set; }
        [JsonProperty("fatorRubr")]
        public string FatorRubr { get; set; }
        [JsonProperty("vrRubr")]
        public string VrRubr { get; set; }
        [JsonProperty("indApurIR")]
        public string IndApurIR { get; set; }
    }
}
