/*
 * Maps seven keys, tpInsc through cnpjEmpregAnt, to strings, with no parsing or validation. tpInsc
 * and tpInscAnt are separate keys, so both may hold values, or either may be null when its key is
 * absent.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class SucessaoVinc
    {
        [JsonProperty("tpInsc")]
        public string TpInsc { get; set; }
        [JsonProperty("tpInscAnt")]
        public string TpInscAnt { get; set; }
        [JsonProperty("nrInsc")]
        public string NrInsc { get; set; }
        [JsonProperty("matricAnt")]
        public string MatricAnt { get; set; }
        [JsonProperty("dtTransf")]
        public string DtTransf { get; set; }
        [JsonProperty("observacao")]
        public string Observacao { get; set; }
        [JsonProperty("cnpjEmpregAnt")]
        public string CnpjEmpregAnt { get; set; }
    }
}
