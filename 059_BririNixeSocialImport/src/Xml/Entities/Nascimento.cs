/*
 * Maps seven keys, dtNascto through nmMae, onto string properties. Nothing is parsed or validated
 * here, so a malformed date or code passes through unchanged, and any check falls to the caller.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Nascimento
    {
        [JsonProperty("dtNascto")]
        public string DtNascto { get; set; }
        [JsonProperty("paisNascto")]
        public string PaisNascto { get; set; }
        [JsonProperty("paisNac")]
        public string PaisNac { get; set; }
        [JsonProperty("codMunic")]
        public string CodMunic { get; set; }
        [JsonProperty("uf")]
        public string Uf { get; set; }
        [JsonProperty("nmPai")]
        public string NmPai { get; set; }
        [JsonProperty("nmMae")]
        public string NmMae { get; set; }
    }
}
