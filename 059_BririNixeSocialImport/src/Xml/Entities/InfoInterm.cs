/*
 * One infoInterm entry with a single dia string; InfoDeslig keeps a list of these.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoInterm
    {
        [JsonProperty("dia")]
        public string Dia { get; set; }
    }
}
