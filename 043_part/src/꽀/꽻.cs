using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>The errors and warnings the audit service returned for an uploaded file.</summary>
    public class 꽻
    {
        [JsonProperty("errors")]
        public List<꽸> 꼾꼙;

        [JsonProperty("warnings")]
        public List<꽥> 꼾꽡;
    }
}
