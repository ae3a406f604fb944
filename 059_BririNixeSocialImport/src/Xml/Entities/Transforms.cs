/*
 * Transform is an array, so Json.NET needs this key to hold a JSON array.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Transforms
    {
        [JsonProperty("Transform")]
        public Transform[] Transform { get; set; }
    }
}
