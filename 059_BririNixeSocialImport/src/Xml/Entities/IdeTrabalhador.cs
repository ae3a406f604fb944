/*
 * Holds only cpfTrab, bound from the key of the same name.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdeTrabalhador
    {
        [JsonProperty("cpfTrab")]
        public string CpfTrab { get; set; }
    }
}
