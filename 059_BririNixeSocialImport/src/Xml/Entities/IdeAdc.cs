/*
 * One ideADC block: date, type and description as strings, plus the idePeriodo entries it covers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdeAdc
    {
        [JsonProperty("dtAcConv")]
        public string DtAcConv { get; set; }
        [JsonProperty("tpAcConv")]
        public string TpAcConv { get; set; }
        [JsonProperty("dsc")]
        public string Dsc { get; set; }
        /// <summary>
        /// A single idePeriodo or repeated ones both become a list here.
        /// </summary>
        [JsonProperty("idePeriodo"), JsonConverter(typeof(EsocialConverter<IdePeriodo>))]
        public List<IdePeriodo> IdePeriodo { get; set; }
    }
}
