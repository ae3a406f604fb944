/*
 * Pairs a nested Dsakeyvalue with a __text string, both bound by property name.
 */
namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Keyvalue
    {
        public Dsakeyvalue DSAKeyValue { get; set; }

        public string __text { get; set; }
    }
}
