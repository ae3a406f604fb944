/*
 * Binds the "@Algorithm" key, the prefixed form that Json.NET's XML-to-JSON conversion gives to
 * XML attributes.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class CanonicalizationMethod
    {
        [Newtonsoft.Json.JsonProperty("@Algorithm")]
        public string Algorithm { get; set; }
    }
}
