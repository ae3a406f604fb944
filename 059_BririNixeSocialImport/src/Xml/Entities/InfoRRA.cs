/*
 * One infoRRA block: four string keys, an optional despProcJud object and the ideAdv list.
 * qtdMesesRRA stays a string and is not parsed as a number here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoRRA
    {
        [JsonProperty("tpProcRRA")]
        public string TpProcRRA { get; set; }
        [JsonProperty("nrProcRRA")]
        public string NrProcRRA { get; set; }
        [JsonProperty("descRRA")]
        public string DescRRA { get; set; }
        [JsonProperty("qtdMesesRRA")]
        public string QtdMesesRRA { get; set; }
        [JsonProperty("despProcJud")]
        public DespProcJud DespProcJud { get; set; }
        /// <summary>
        /// One ideAdv or many both become a list.
        /// </summary>
        [JsonProperty("ideAdv"), JsonConverter(typeof(EsocialConverter<IdeAdv>))]
        public List<IdeAdv> IdeAdv { get; set; }
    }
}
