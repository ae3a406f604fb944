/*
 * Wraps the ideEstabLot list; EsocialConverter accepts one object or an array for it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoPerApur
    {
        [JsonProperty("ideEstabLot"), JsonConverter(typeof(EsocialConverter<IdeEstabLot>))]
        public List<IdeEstabLot> IdeEstabLot { get; set; }
    }
}
