/*
 * Algorithm binds to @Algorithm, the attribute-style key found in XML-converted JSON.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Transform
    {
        [JsonProperty("@Algorithm")]
        public string Algorithm { get; set; }
    }
}
