/*
 * Holds two optional blocks; localTempDom reads into the Brasil type rather than a type of its
 * own.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class LocalTrabalho
    {
        [JsonProperty("localTrabGeral")]
        public LocalTrabGeral LocalTrabGeral { get; set; }
        [JsonProperty("localTempDom")]
        public Brasil LocalTempDom { get; set; }
    }
}
