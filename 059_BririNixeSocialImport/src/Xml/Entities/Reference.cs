/*
 * URI binds to the @URI key, the prefix Json.NET's XML-to-JSON conversion gives attributes; the
 * other members bind by name.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Reference
    {
        [JsonProperty("@URI")]
        public string URI { get; set; }
        public Transforms Transforms { get; set; }

        public DigestMMethod DigestMethod { get; set; }

        public string DigestValue { get; set; }
    }
}
