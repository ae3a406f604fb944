/*
 * Both keys bind by property name alone, with no JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoCessao
    {
        public string cnpjCess { get; set; }
        public string infOnus { get; set; }
    }
}
