using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽫
{
    /// <summary>
    /// Written from its callers (IntegracaoVendas.CountrySpecificData and ...WithFine, the
    /// "BRSambaPaymentExportFields" member of a sale's payment): the payment's export fields. No
    /// caller reads a member of it, so it keeps whatever the JSON holds.
    /// </summary>
    public class PaymentExportData
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();
    }
}
