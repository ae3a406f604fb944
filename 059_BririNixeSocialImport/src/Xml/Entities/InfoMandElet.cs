/*
 * Eight infoMandElet keys, each bound through JsonProperty to a string. The cnpj values,
 * dtExercOrig and the tpReg codes are kept as given with no checks, and a missing key leaves its
 * property null.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoMandElet
    {
        [JsonProperty("cnpjMandElet")]
        public string CnpjMandElet { get; set; }
        [JsonProperty("indRemunCargo")]
        public string IndRemunCargo { get; set; }
        [JsonProperty("categOrig")]
        public string CategOrig { get; set; }
        [JsonProperty("cnpjOrig")]
        public string CnpjOrig { get; set; }
        [JsonProperty("matricOrig")]
        public string MatricOrig { get; set; }
        [JsonProperty("dtExercOrig")]
        public string DtExercOrig { get; set; }
        [JsonProperty("tpRegTrab")]
        public string TpRegTrab { get; set; }
        [JsonProperty("tpRegPrev")]
        public string TpRegPrev { get; set; }
    }
}
