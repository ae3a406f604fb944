/*
 * Maps dtChegada, classTrabEstrang, casadoBr and filhosBr as strings. None of them becomes a date
 * or a bool, so callers compare the raw text.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class TrabEstrangeiro
    {
        [JsonProperty("dtChegada")]
        public string DtChegada { get; set; }
        [JsonProperty("classTrabEstrang")]
        public string ClassTrabEstrang { get; set; }
        [JsonProperty("casadoBr")]
        public string CasadoBr { get; set; }
        [JsonProperty("filhosBr")]
        public string FilhosBr { get; set; }
    }
}
