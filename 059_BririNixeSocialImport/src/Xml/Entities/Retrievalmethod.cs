/*
 * Two underscore-prefixed strings, bound by property name since neither has a JsonProperty.
 */
namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Retrievalmethod
    {
        public string _URI { get; set; }

        public string _Type { get; set; }
    }
}
