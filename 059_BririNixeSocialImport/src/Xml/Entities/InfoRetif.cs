/*
 * Three keys bound by property name, with no JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoRetif
    {
        public string origRetif { get; set; }
        public string tpProc { get; set; }
        public string nrProc { get; set; }
    }
}
