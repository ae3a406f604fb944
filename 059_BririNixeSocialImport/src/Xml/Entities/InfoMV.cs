/*
 * Holds indMV and a list of remunOutrEmpr entries, which EsocialConverter builds from either one
 * object or an array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoMV
    {
        [JsonProperty("indMV")]
        public string IndMV { get; set; }
        [JsonProperty("remunOutrEmpr"), JsonConverter(typeof(EsocialConverter<RemunOutrEmpr>))]
        public List<RemunOutrEmpr> RemunOutrEmpr { get; set; }
    }
}
