/*
 * Under MemberSerialization.OptIn, Json.NET reads and writes only members that carry an attribute
 * such as JsonProperty.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class Signature
    {
        public string Xmlns { get; set; }

        public SignedInfo SignedInfo { get; set; }

        public string SignatureValue { get; set; }

        public KeyInfo KeyInfo { get; set; }
    }
}
