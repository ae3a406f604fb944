/*
 * Binds the six cargoFuncao keys to string properties through JsonProperty; names and codes stay
 * unparsed text, and a missing key leaves its property null.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class CargoFuncao
    {
        [JsonProperty("nmCargo")]
        public string NmCargo { get; set; }
        [JsonProperty("CBOCargo")]
        public string CBOCargo { get; set; }
        [JsonProperty("nmFuncao")]
        public string NmFuncao { get; set; }
        [JsonProperty("CBOFuncao")]
        public string CBOFuncao { get; set; }
        [JsonProperty("codCargo")]
        public string CodCargo { get; set; }
        [JsonProperty("codFuncao")]
        public string CodFuncao { get; set; }
    }
}
