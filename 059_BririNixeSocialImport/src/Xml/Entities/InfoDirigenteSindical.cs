/*
 * Seven infoDirigenteSindical keys, each bound through JsonProperty to a string. dtAdmOrig stays
 * text, so its date format is whatever the source carries and nothing here checks it.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoDirigenteSindical
    {
        [JsonProperty("categOrig")]
        public string CategOrig { get; set; }
        [JsonProperty("tpInsc")]
        public string TpInsc { get; set; }
        [JsonProperty("nrInsc")]
        public string NrInsc { get; set; }
        [JsonProperty("dtAdmOrig")]
        public string DtAdmOrig { get; set; }
        [JsonProperty("matricOrig")]
        public string MatricOrig { get; set; }
        [JsonProperty("tpRegTrab")]
        public string TpRegTrab { get; set; }
        [JsonProperty("tpRegPrev")]
        public string TpRegPrev { get; set; }
    }
}
