/*
 * Maps three keys to strings, so numbers and codes keep their exact text, leading zeros included.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class LocalTrabGeral
    {
        [JsonProperty("tpInsc")]
        public string TpInsc { get; set; }
        [JsonProperty("nrInsc")]
        public string NrInsc { get; set; }
        [JsonProperty("descComp")]
        public string DescComp { get; set; }
    }
}
