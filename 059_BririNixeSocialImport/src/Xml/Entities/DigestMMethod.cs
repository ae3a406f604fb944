/*
 * Binds the Algorithm attribute, which Json.NET's XML conversion keys as @Algorithm.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class DigestMMethod
    {
        [JsonProperty("@Algorithm")]
        public string Algorithm { get; set; }
    }
}
