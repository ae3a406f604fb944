/*
 * Holds indSimples as a string; it is read inside each ideEstabLot entry.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoSimples
    {
        [JsonProperty("indSimples")]
        public string IndSimples { get; set; }
    }
}
