/*
 * One consigFGTS entry; InfoDeslig reads these through EsocialConverter, so one entry or several
 * both become a list.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class ConsigFGTS
    {
        [JsonProperty("insConsig")]
        public string InsConsig { get; set; }
        [JsonProperty("nrContr")]
        public string NrContr { get; set; }
    }
}
