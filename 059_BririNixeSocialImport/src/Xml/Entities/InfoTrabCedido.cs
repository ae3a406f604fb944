/*
 * Six infoTrabCedido keys, each bound through JsonProperty to a string. cnpjCednt and dtAdmCed are
 * stored as given with no format checks, and each property stays null when its key is absent.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoTrabCedido
    {
        [JsonProperty("categOrig")]
        public string CategOrig { get; set; }
        [JsonProperty("cnpjCednt")]
        public string CnpjCednt { get; set; }
        [JsonProperty("matricCed")]
        public string MatricCed { get; set; }
        [JsonProperty("dtAdmCed")]
        public string DtAdmCed { get; set; }
        [JsonProperty("tpRegTrab")]
        public string TpRegTrab { get; set; }
        [JsonProperty("tpRegPrev")]
        public string TpRegPrev { get; set; }
    }
}
