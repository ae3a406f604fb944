/*
 * Mirrors RG and RIC with nrRne as the number key, and keeps dtExped as raw, unparsed text.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class RNE
    {
        [JsonProperty("nrRne")]
        public string NrRne { get; set; }
        [JsonProperty("orgaoEmissor")]
        public string OrgaoEmissor { get; set; }
        [JsonProperty("dtExped")]
        public string DtExped { get; set; }
    }
}
