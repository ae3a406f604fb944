using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (꽷.DadosAcaoOnvioServico in DadosAcaoOnvioServico.cs, its deletion request 꽄()/꽀(꼻꽩)): the deletion
    /// request a transfer carries. No caller reads a member of it, so it keeps whatever the JSON
    /// holds.
    /// </summary>
    public class 꼻꽩
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();
    }
}
