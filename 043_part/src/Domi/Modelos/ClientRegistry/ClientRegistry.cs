/*
 * Defines the Json.NET shapes for a client's accountancy plan response. The root object carries
 * client, company and contact identifiers and a list of accounts, and each account carries its own
 * list of participants. JsonProperty attributes bind each C# property to its camelCase JSON key,
 * so a C# property can be renamed freely but changing an attribute string breaks the mapping. The
 * classes hold no logic: a caller deserializes into RESTRetorno, then walks AccountancyAccounts
 * and each account's Participant list.
 */
namespace Domi.Modelos.ClientRegistry
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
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

        /// <summary>
        /// When the JSON omits this key, the list is null rather than empty, so check it before
        /// iterating.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("accountancyAccounts")]
        public List<RetornoAccountancyAccount> AccountancyAccounts { get; set; }
    }

    public class RetornoAccountancyAccount
    {
        [DefaultValue(0)]
        [JsonProperty("code")]
        public int Code { get; set; }

        [DefaultValue("")]
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Kept as raw text and never parsed here, so any date format checks fall to the caller.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("registrationDate")]
        public string RegistrationDate { get; set; }

        [DefaultValue("")]
        [JsonProperty("accountType")]
        public string AccountType { get; set; }

        [DefaultValue("")]
        [JsonProperty("accountNature")]
        public string AccountNature { get; set; }

        [DefaultValue("")]
        [JsonProperty("accountGroup")]
        public string AccountGroup { get; set; }

        /// <summary>
        /// The property is a non-nullable bool, so an absent active key leaves it false.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("active")]
        public bool Active { get; set; }

        [DefaultValue(null)]
        [JsonProperty("inactivationDate")]
        public string InactivationDate { get; set; }

        [DefaultValue("")]
        [JsonProperty("classification")]
        public string Classification { get; set; }

        [DefaultValue(null)]
        [JsonProperty("participant")]
        public List<RetornoParticipant> Participant { get; set; }
    }

    public class RetornoParticipant
    {
        [DefaultValue("")]
        [JsonProperty("document")]
        public string Document { get; set; }

        [DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
