/*
 * Same three-field shape as RG and RNE; only the nrRic key differs, and no field is validated.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class RIC
    {
        [JsonProperty("nrRic")]
        public string NrRic { get; set; }
        [JsonProperty("orgaoEmissor")]
        public string OrgaoEmissor { get; set; }
        [JsonProperty("dtExped")]
        public string DtExped { get; set; }
    }
}
