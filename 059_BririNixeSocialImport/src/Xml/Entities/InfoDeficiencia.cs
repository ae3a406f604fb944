/*
 * Eight infoDeficiencia values, all stored as strings, so nothing is turned into bool or enum
 * here. An absent key leaves null, and any comparison must be made on the raw text.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoDeficiencia
    {
        [JsonProperty("defFisica")]
        public string DefFisica { get; set; }
        [JsonProperty("defVisual")]
        public string DefVisual { get; set; }
        [JsonProperty("defAuditiva")]
        public string DefAuditiva { get; set; }
        [JsonProperty("defMental")]
        public string DefMental { get; set; }
        [JsonProperty("defIntelectual")]
        public string DefIntelectual { get; set; }
        [JsonProperty("reabReadap")]
        public string ReabReadap { get; set; }
        [JsonProperty("infoCota")]
        public string InfoCota { get; set; }
        [JsonProperty("observacao")]
        public string Observacao { get; set; }
    }
}
