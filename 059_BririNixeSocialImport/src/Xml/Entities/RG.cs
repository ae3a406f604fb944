/*
 * Maps nrRg, orgaoEmissor and dtExped to strings. RIC and RNE share this shape, with only the
 * number key changed.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class RG
    {
        [JsonProperty("nrRg")]
        public string NrRg { get; set; }
        [JsonProperty("orgaoEmissor")]
        public string OrgaoEmissor { get; set; }
        [JsonProperty("dtExped")]
        public string DtExped { get; set; }
    }
}
