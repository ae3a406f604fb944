/*
 * One code per element of InfoContrato's TreiCap list.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class TreiCap
    {
        [JsonProperty("codTreiCap")]
        public string CodTreiCap { get; set; }
    }
}
