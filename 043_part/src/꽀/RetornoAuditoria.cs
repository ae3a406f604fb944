using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>The errors and warnings the audit service returned for an uploaded file.</summary>
    public class RetornoAuditoria
    {
        [JsonProperty("errors")]
        public List<ErroAuditoria> Erros;

        [JsonProperty("warnings")]
        public List<AvisoAuditoria> Avisos;
    }
}
