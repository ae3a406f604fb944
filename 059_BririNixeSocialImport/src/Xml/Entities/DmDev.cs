/*
 * One dmDev block holds ideDmDev and indRRA as strings. It also has three optional nested blocks,
 * each null when absent, and a list of ideEstabLot entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class DmDev
    {
        [JsonProperty("ideDmDev")]
        public string IdeDmDev { get; set; }
        [JsonProperty("indRRA")]
        public string IndRRA { get; set; }
        [JsonProperty("infoRRA")]
        public InfoRRA InfoRRA { get; set; }
        [JsonProperty("infoPerApur")]
        public InfoPerApur InfoPerApur { get; set; }
        [JsonProperty("infoPerAnt")]
        public InfoPerant InfoPerAnt { get; set; }
        /// <summary>
        /// EsocialConverter turns a lone ideEstabLot object into a one-item list.
        /// </summary>
        [JsonProperty("ideEstabLot"), JsonConverter(typeof(EsocialConverter<IdeEstabLot>))]
        public List<IdeEstabLot> IdeEstabLot { get; set; }
    }
}
