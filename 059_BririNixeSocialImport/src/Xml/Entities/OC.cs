/*
 * Maps nrOc, orgaoEmissor, dtExped and dtValid to strings. The two date fields are not parsed, so
 * any date comparison must parse them first.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class OC
    {
        [JsonProperty("nrOc")]
        public string NrOc { get; set; }
        [JsonProperty("orgaoEmissor")]
        public string OrgaoEmissor { get; set; }
        [JsonProperty("dtExped")]
        public string DtExped { get; set; }
        [JsonProperty("dtValid")]
        public string DtValid { get; set; }
    }
}
