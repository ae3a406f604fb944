/*
 * Holds the infoEstagiario block: five scalar keys and vlrBolsa as strings, plus single nested
 * objects for instEnsino, ageIntegracao and supervisorEstagio. A nested object stays null when its
 * key is missing. dtPrevTerm and vlrBolsa are not parsed into date or number types.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoEstagiario
    {
        [JsonProperty("natEstagio")]
        public string NatEstagio { get; set; }
        [JsonProperty("nivEstagio")]
        public string NivEstagio { get; set; }
        [JsonProperty("areaAtuacao")]
        public string AreaAtuacao { get; set; }
        [JsonProperty("nrApol")]
        public string NrApol { get; set; }
        [JsonProperty("dtPrevTerm")]
        public string DtPrevTerm { get; set; }
        [JsonProperty("instEnsino")]
        public InstEnsino InstEnsino { get; set; }
        [JsonProperty("ageIntegracao")]
        public AgeIntegracao AgeIntegracao { get; set; }
        [JsonProperty("supervisorEstagio")]
        public SupervisorEstagio SupervisorEstagio { get; set; }
        [JsonProperty("vlrBolsa")]
        public string VlrBolsa { get; set; }
    }
}
