/*
 * Defines the Json.NET data shapes for an account event message. An envelope with ids, an origin
 * and two timestamps wraps a payload of routing strings, which wraps a data object holding one
 * bank account and a metadata object of type 꽒.CorpoEventoConsentimento. Every property is a plain
 * get/set over a private field, so these classes only carry data and keep no logic or shared
 * state. The JsonProperty attributes fix the wire keys, which mix camelCase and snake_case,
 * independent of the C# property names. A second namespace adds DocumentoConsentimento, which
 * nests a ConsentEventEnvelope under the key content.
 */
using System;
using Newtonsoft.Json;

namespace 꼨
{
    /// <summary>
    /// Top level of the account message, filled from camelCase keys. The Guid and DateTime members
    /// are value types, so a key missing from the JSON leaves them at their default value rather
    /// than null.
    /// </summary>
    public class AccountEventEnvelope
    {
        private Guid eventId;
        private Guid clientId;
        private Guid companyId;
        private string messageOrigin;
        private DateTime requestDate;
        private DateTime createDate;
        private AccountEventPayload payload;

        [JsonProperty("eventId")]
        public Guid 꽯꽆
        {
            get { return eventId; }
            set { eventId = value; }
        }

        [JsonProperty("clientId")]
        public Guid 꽯꽏
        {
            get { return clientId; }
            set { clientId = value; }
        }

        [JsonProperty("companyId")]
        public Guid 꽯꾑
        {
            get { return companyId; }
            set { companyId = value; }
        }

        [JsonProperty("messageOrigin")]
        public string 꽯꼱
        {
            get { return messageOrigin; }
            set { messageOrigin = value; }
        }

        [JsonProperty("requestDate")]
        public DateTime 꽯꾊
        {
            get { return requestDate; }
            set { requestDate = value; }
        }

        [JsonProperty("createDate")]
        public DateTime 꽯꽟
        {
            get { return createDate; }
            set { createDate = value; }
        }

        [JsonProperty("payload")]
        public AccountEventPayload 꽯꽌
        {
            get { return payload; }
            set { payload = value; }
        }
    }

    /// <summary>
    /// The key payload appears both here and on the envelope, so the same JSON name maps to a
    /// different type depending on nesting depth. Moving a property between levels changes which
    /// object Json.NET fills.
    /// </summary>
    public class AccountEventPayload
    {
        private string institution;
        private string partner;
        private string origin;
        private string schema;
        private AccountEventData payload;

        [JsonProperty("institution")]
        public string 꽯꼫
        {
            get { return institution; }
            set { institution = value; }
        }

        [JsonProperty("partner")]
        public string 꽯꽤
        {
            get { return partner; }
            set { partner = value; }
        }

        [JsonProperty("origin")]
        public string 꽯꾂
        {
            get { return origin; }
            set { origin = value; }
        }

        [JsonProperty("schema")]
        public string 꽯꽖
        {
            get { return schema; }
            set { schema = value; }
        }

        [JsonProperty("payload")]
        public AccountEventData 꽯꾔
        {
            get { return payload; }
            set { payload = value; }
        }
    }

    /// <summary>
    /// Innermost data object. Its metadata uses the 꽒.CorpoEventoConsentimento type rather than a
    /// type from this namespace, so a change to that class also changes the shape of account
    /// events.
    /// </summary>
    public class AccountEventData
    {
        private BankAccountData account;
        private 꽒.CorpoEventoConsentimento metadata;

        [JsonProperty("account")]
        public BankAccountData 꽯꽢
        {
            get { return account; }
            set { account = value; }
        }

        [JsonProperty("metadata")]
        public 꽒.CorpoEventoConsentimento 꽯꾋
        {
            get { return metadata; }
            set { metadata = value; }
        }
    }

    /// <summary>
    /// The tax_number, currency_code and bank_data keys are snake_case while the rest are single
    /// words. The attribute strings must match the incoming keys, since Json.NET ignores an
    /// unmatched key by default (after also trying a case-insensitive match) and the property keeps
    /// its default.
    /// </summary>
    public class BankAccountData
    {
        private Guid id;
        private string type;
        private string subtype;
        private string branch;
        private string number;
        private string name;
        private string taxNumber;
        private string owner;
        private string currencyCode;
        private 꽒.BankData bankData;

        [JsonProperty("id")]
        public Guid 꽯꽐
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty("type")]
        public string 꽯꼾
        {
            get { return type; }
            set { type = value; }
        }

        [JsonProperty("subtype")]
        public string 꽯꼩
        {
            get { return subtype; }
            set { subtype = value; }
        }

        [JsonProperty("branch")]
        public string 꽯꼘
        {
            get { return branch; }
            set { branch = value; }
        }

        [JsonProperty("number")]
        public string 꽯꼣
        {
            get { return number; }
            set { number = value; }
        }

        [JsonProperty("name")]
        public string 꽯꼮
        {
            get { return name; }
            set { name = value; }
        }

        [JsonProperty("tax_number")]
        public string 꽯꾗
        {
            get { return taxNumber; }
            set { taxNumber = value; }
        }

        [JsonProperty("owner")]
        public string 꽯꽯
        {
            get { return owner; }
            set { owner = value; }
        }

        [JsonProperty("currency_code")]
        public string 꽯꽻
        {
            get { return currencyCode; }
            set { currencyCode = value; }
        }

        [JsonProperty("bank_data")]
        public 꽒.BankData 꽯꽥
        {
            get { return bankData; }
            set { bankData = value; }
        }
    }
}

namespace 꽇
{
    /// <summary>
    /// Its content is the consent envelope from KafkaEvents.cs, so serializing this document nests
    /// the whole consent message under the content key, alongside whatever DocumentoBase
    /// contributes.
    /// </summary>
    public class DocumentoConsentimento : DocumentoBase
    {
        private 꼨.ConsentEventEnvelope content;

        [JsonProperty("content")]
        public 꼨.ConsentEventEnvelope 꼳꽟
        {
            get { return content; }
            set { content = value; }
        }
    }
}
