/*
 * Holds four string fields, two nested blocks and a repeating ideTrabSubstituido group. The group
 * is read through EsocialConverter<IdeTrabSubstituido> rather than Json.NET's default list
 * handling.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class TrabTemporario
    {
        [JsonProperty("hipLeg")]
        public string HipLeg { get; set; }
        [JsonProperty("justContr")]
        public string JustContr { get; set; }
        [JsonProperty("tpInclContr")]
        public string TpInclContr { get; set; }
        [JsonProperty("justProrr")]
        public string JustProrr { get; set; }
        [JsonProperty("ideTomadorServ")]
        public IdeTomadorServ IdeTomadorServ { get; set; }
        [JsonProperty("ideEstabVinc")]
        public IdeEstabVinc IdeEstabVinc { get; set; }
        /// <summary>
        /// Keep the converter's type argument in step with the list element type when either
        /// changes.
        /// </summary>
        [JsonProperty("ideTrabSubstituido")]
        [JsonConverter(typeof(EsocialConverter<IdeTrabSubstituido>))]
        public List<IdeTrabSubstituido> IdeTrabSubstituido { get; set; }
    }
}
