/*
 * Binds its three nested blocks by property name, since no JsonProperty attributes are set.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoAfastamento
    {
        public IniAfastamento iniAfastamento { get; set; }
        public InfoRetif infoRetif { get; set; }
        public FimAfastamento fimAfastamento { get; set; }
    }
}
