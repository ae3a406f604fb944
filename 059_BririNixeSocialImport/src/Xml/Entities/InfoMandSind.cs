/*
 * Two keys bound by their exact property names, with no JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoMandSind
    {
        public string cnpjSind { get; set; }
        public string infOnusRemun { get; set; }
    }
}
