/*
 * Mirrors the ClientRegistry response root in another namespace but cuts each account down to its
 * code. Under Json.NET's default settings, the other account keys in the same JSON are skipped
 * during deserialization.
 */
namespace Domi.Modelos.PlanoContasRetorno
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class RESTRetorno
    {
        [DefaultValue("")]
        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [DefaultValue("")]
        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        [DefaultValue("")]
        [JsonProperty("contactId")]
        public string ContactId { get; set; }

        [DefaultValue("")]
        [JsonProperty("accountancyPlanType")]
        public string AccountancyPlanType { get; set; }

        [DefaultValue(null)]
        [JsonProperty("accountancyAccounts")]
        public List<RetornoAccountancyAccount> AccountancyAccounts { get; set; }
    }

    public class RetornoAccountancyAccount
    {
        /// <summary>
        /// If the code key is missing, Code stays at int's default 0, which looks the same as a
        /// real account coded 0.
        /// </summary>
        [DefaultValue(0)]
        [JsonProperty("code")]
        public int Code { get; set; }
    }
}
