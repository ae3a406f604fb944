/*
 * One ideEstabLot entry: tpInsc, nrInsc and codLotacao as strings, its detVerbas list, and two
 * optional nested blocks.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdeEstabLot
    {
        [JsonProperty("tpInsc")]
        public string TpInsc { get; set; }
        [JsonProperty("nrInsc")]
        public string NrInsc { get; set; }
        [JsonProperty("codLotacao")]
        public string CodLotacao { get; set; }
        /// <summary>
        /// The detVerbas key may hold one object or an array; EsocialConverter yields a list either
        /// way.
        /// </summary>
        [JsonProperty("detVerbas"), JsonConverter(typeof(EsocialConverter<DetVerba>))]
        public List<DetVerba> DetVerbas { get; set; }
        [JsonProperty("infoAgNocivo")]
        public InfoAgNocivo InfoAgNocivo { get; set; }
        [JsonProperty("infoSimples")]
        public InfoSimples InfoSimples { get; set; }
    }
}
