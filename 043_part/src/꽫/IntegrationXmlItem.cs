using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationXmlLoader): one item of the stored integration XML. No
    /// caller reads its members, so it keeps whatever the JSON holds.
    /// </summary>
    public class IntegrationXmlItem
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();
    }
}
