/*
 * Ties one record together: four string fields, then eight nested blocks from infoRegimeTrab to
 * cessao, each its own entity type. Json.NET leaves any block null when its key is absent, so code
 * walking from Vinculo into InfoContrato or InfoRegimeTrab must check each level for null.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Vinculo
    {
        [JsonProperty("matricula")]
        public string Matricula { get; set; }
        [JsonProperty("tpRegTrab")]
        public string TpRegTrab { get; set; }
        [JsonProperty("tpRegPrev")]
        public string TpRegPrev { get; set; }
        [JsonProperty("cadIni")]
        public string CadIni { get; set; }
        [JsonProperty("infoRegimeTrab")]
        public InfoRegimeTrab InfoRegimeTrab { get; set; }
        [JsonProperty("infoContrato")]
        public InfoContrato InfoContrato { get; set; }
        [JsonProperty("sucessaoVinc")]
        public SucessaoVinc SucessaoVinc { get; set; }
        [JsonProperty("transfDom")]
        public TransfDom TransfDom { get; set; }
        /// <summary>
        /// The JsonProperty fixes the key as mudancaCPF, while the property type is named
        /// MudancaCpf.
        /// </summary>
        [JsonProperty("mudancaCPF")]
        public MudancaCpf MudancaCPF { get; set; }
        [JsonProperty("afastamento")]
        public Afastamento Afastamento { get; set; }
        [JsonProperty("desligamento")]
        public Desligamento Desligamento { get; set; }
        [JsonProperty("cessao")]
        public Cessao Cessao { get; set; }
    }
}
