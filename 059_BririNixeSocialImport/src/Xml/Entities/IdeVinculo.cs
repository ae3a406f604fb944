/*
 * Identifies the worker in EvtAltContratual and EvtDeslig by cpfTrab plus matricula, both kept as
 * strings.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class IdeVinculo
    {
        [JsonProperty("cpfTrab")]
        public string CpfTrab { get; set; }
        [JsonProperty("matricula")]
        public string Matricula { get; set; }
    }
}
