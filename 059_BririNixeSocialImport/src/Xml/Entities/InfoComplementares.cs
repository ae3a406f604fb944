/*
 * Bundles the optional blocks under infoComplementares, each as a single object rather than a
 * list. Any block whose key is absent stays null. The FGTS key is spelled in upper case, unlike
 * the others.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoComplementares
    {
        [JsonProperty("cargoFuncao")]
        public CargoFuncao CargoFuncao { get; set; }
        [JsonProperty("remuneracao")]
        public Remuneracao Remuneracao { get; set; }
        [JsonProperty("FGTS")]
        public Fgts Fgts { get; set; }
        [JsonProperty("infoDirigenteSindical")]
        public InfoDirigenteSindical InfoDirigenteSindical { get; set; }
        [JsonProperty("infoTrabCedido")]
        public InfoTrabCedido InfoTrabCedido { get; set; }
        [JsonProperty("infoMandElet")]
        public InfoMandElet InfoMandElet { get; set; }
        [JsonProperty("infoEstagiario")]
        public InfoEstagiario InfoEstagiario { get; set; }
    }
}
