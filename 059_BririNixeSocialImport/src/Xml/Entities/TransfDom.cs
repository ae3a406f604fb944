/*
 * Maps cpfSubstituido, matricAnt and dtTransf to strings. dtTransf is not parsed, so its format is
 * whatever the input carries.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class TransfDom
    {
        [JsonProperty("cpfSubstituido")]
        public string CpfSubstituido { get; set; }
        [JsonProperty("matricAnt")]
        public string MatricAnt { get; set; }
        [JsonProperty("dtTransf")]
        public string DtTransf { get; set; }
    }
}
