using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (ServiceRequest, its Rating): the rating of a service request. No
    /// caller reads a member of it, so it keeps whatever the JSON holds.
    /// </summary>
    public class ServiceRequestRating
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();
    }
}
