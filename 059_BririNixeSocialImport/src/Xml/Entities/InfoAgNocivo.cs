/*
 * Holds the single grauExp value as an unparsed string.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoAgNocivo
    {
        [JsonProperty("grauExp")]
        public string GrauExp { get; set; }
    }
}
