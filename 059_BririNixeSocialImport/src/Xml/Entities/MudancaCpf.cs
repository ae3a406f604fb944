/*
 * Maps five keys, from novoCPF to observacao, to strings. There are no format checks, so dtAltCPF
 * keeps whatever date text the input carries.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class MudancaCpf
    {
        [JsonProperty("novoCPF")]
        public string NovoCPF { get; set; }
        [JsonProperty("cpfAnt")]
        public string CpfAnt { get; set; }
        [JsonProperty("matricAnt")]
        public string MatricAnt { get; set; }
        [JsonProperty("dtAltCPF")]
        public string DtAltCPF { get; set; }
        [JsonProperty("observacao")]
        public string Observacao { get; set; }
    }
}
