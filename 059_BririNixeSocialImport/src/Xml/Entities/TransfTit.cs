/*
 * Two string keys, cpfSubstituto and dtNascto, with no parsing or validation.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class TransfTit
    {
        [JsonProperty("cpfSubstituto")]
        public string CpfSubstituto { get; set; }
        [JsonProperty("dtNascto")]
        public string DtNascto { get; set; }
    }
}
