using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>The errors and warnings the audit service returned for an uploaded file.</summary>
    public class RetornoAuditoria
    {
        [JsonProperty("errors")]
        public List<ErroAuditoria> 꼾꼙;

        [JsonProperty("warnings")]
        public List<AvisoAuditoria> 꼾꽡;
    }
}
