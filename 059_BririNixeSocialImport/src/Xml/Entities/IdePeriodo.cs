/*
 * One idePeriodo: the perRef string and its ideEstabLot list, which nests the same entry type that
 * DmDev and InfoPerApur use.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdePeriodo
    {
        [JsonProperty("perRef")]
        public string PerRef { get; set; }
        [JsonProperty("ideEstabLot"), JsonConverter(typeof(EsocialConverter<IdeEstabLot>))]
        public List<IdeEstabLot> IdeEstabLot { get; set; }
    }
}
