/*
 * Two despProcJud amounts, kept as the strings the source gives; InfoRRA holds at most one of
 * these objects.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class DespProcJud
    {
        [JsonProperty("vlrDespCustas")]
        public string VlrDespCustas { get; set; }
        [JsonProperty("vlrDespAdvogados")]
        public string VlrDespAdvogados { get; set; }
    }
}
