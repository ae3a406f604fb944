/*
 * Carries the single string read from the "trabAposent" key.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Aposentadoria
    {
        [Newtonsoft.Json.JsonProperty("trabAposent")]
        public string TrabAposent { get; set; }
    }
}
