/*
 * One ideAdv entry, which InfoRRA gathers into a list; the vlrAdv amount stays an unparsed string.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdeAdv
    {
        [JsonProperty("tpInsc")]
        public string TpInsc { get; set; }
        [JsonProperty("nrInsc")]
        public string NrInsc { get; set; }
        [JsonProperty("vlrAdv")]
        public string VlrAdv { get; set; }
    }
}
