/*
 * Defines the Json.NET shape of a consent event message, using the same nesting as the account
 * event. An envelope with ids, an origin and timestamps wraps a payload of routing strings and a
 * schema, which wraps a data object pairing a consent (id and status) with event metadata. All
 * properties are field-backed get/set pairs, so the types carry data only. Wire keys come from the
 * JsonProperty attributes: camelCase on the envelope and payload, snake_case in the metadata. Only
 * the updated_at setter is internal; every other setter is public.
 */
using System;
using Newtonsoft.Json;

namespace 꼨
{
    /// <summary>
    /// Uses the same keys as AccountEventEnvelope, and only the type under payload differs. Which
    /// class a message is deserialized into therefore decides whether consent or account fields get
    /// filled, and keys of the other kind are ignored.
    /// </summary>
    public class ConsentEventEnvelope
    {
        private Guid eventId;
        private Guid clientId;
        private Guid companyId;
        private string messageOrigin;
        private DateTime requestDate;
        private DateTime createDate;
        private ConsentEventPayload payload;

        [JsonProperty("eventId")]
        public Guid 꽯꽿
        {
            get { return eventId; }
            set { eventId = value; }
        }

        [JsonProperty("clientId")]
        public Guid 꽯꾉
        {
            get { return clientId; }
            set { clientId = value; }
        }

        [JsonProperty("companyId")]
        public Guid 꽯꽄
        {
            get { return companyId; }
            set { companyId = value; }
        }

        [JsonProperty("messageOrigin")]
        public string 꽯꼵
        {
            get { return messageOrigin; }
            set { messageOrigin = value; }
        }

        [JsonProperty("requestDate")]
        public DateTime 꽯꾐
        {
            get { return requestDate; }
            set { requestDate = value; }
        }

        [JsonProperty("createDate")]
        public DateTime 꽯꽪
        {
            get { return createDate; }
            set { createDate = value; }
        }

        [JsonProperty("payload")]
        public ConsentEventPayload 꽯꼰
        {
            get { return payload; }
            set { payload = value; }
        }
    }

    public class ConsentEventPayload
    {
        private string institution;
        private string partner;
        private string origin;
        private string schema;
        private ConsentEventData payload;

        [JsonProperty("institution")]
        public string 꽯꾃
        {
            get { return institution; }
            set { institution = value; }
        }

        [JsonProperty("partner")]
        public string 꽯꽩
        {
            get { return partner; }
            set { partner = value; }
        }

        [JsonProperty("origin")]
        public string 꽯꼠
        {
            get { return origin; }
            set { origin = value; }
        }

        [JsonProperty("schema")]
        public string 꽯꽍
        {
            get { return schema; }
            set { schema = value; }
        }

        [JsonProperty("payload")]
        public ConsentEventData 꽯꼴
        {
            get { return payload; }
            set { payload = value; }
        }
    }

    /// <summary>
    /// Either member is null after deserialization when its key is missing, so code reading nested
    /// values has to check each level before going deeper.
    /// </summary>
    public class ConsentEventData
    {
        private ConsentData consent;
        private ConsentEventMetadata metadata;

        [JsonProperty("consent")]
        public ConsentData 꽯꽗
        {
            get { return consent; }
            set { consent = value; }
        }

        [JsonProperty("metadata")]
        public ConsentEventMetadata 꽯꽮
        {
            get { return metadata; }
            set { metadata = value; }
        }
    }

    /// <summary>
    /// The status is kept as a raw string; no set of allowed values is enforced here.
    /// </summary>
    public class ConsentData
    {
        private Guid id;
        private string status;

        [JsonProperty("id")]
        public Guid 꽯꽣
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty("status")]
        public string 꽯꽃
        {
            get { return status; }
            set { status = value; }
        }
    }

    /// <summary>
    /// consent_id and party_id are non-nullable Guids, so they fall back to their default when
    /// absent. created_at and updated_at are nullable, so they stay null when the key is missing or
    /// sent as null.
    /// </summary>
    public class ConsentEventMetadata
    {
        private string domain;
        private string eventType;
        private string triggeredBy;
        private Guid consentId;
        private string schemaVersion;
        private Guid partyId;
        private DateTime? createdAt;
        private DateTime? updatedAt;

        [JsonProperty("domain")]
        public string 꽯꽦
        {
            get { return domain; }
            set { domain = value; }
        }

        [JsonProperty("event_type")]
        public string 꽯꽎
        {
            get { return eventType; }
            set { eventType = value; }
        }

        [JsonProperty("triggered_by")]
        public string 꽯꽼
        {
            get { return triggeredBy; }
            set { triggeredBy = value; }
        }

        [JsonProperty("consent_id")]
        public Guid 꽯꽵
        {
            get { return consentId; }
            set { consentId = value; }
        }

        [JsonProperty("schema_version")]
        public string 꽯꼹
        {
            get { return schemaVersion; }
            set { schemaVersion = value; }
        }

        [JsonProperty("party_id")]
        public Guid 꽯꼺
        {
            get { return partyId; }
            set { partyId = value; }
        }

        [JsonProperty("created_at")]
        public DateTime? 꽯꼥
        {
            get { return createdAt; }
            set { createdAt = value; }
        }

        [JsonProperty("updated_at")]
        public DateTime? 꽯꼦
        {
            get
            {
                return updatedAt;
            }
            // Code outside this assembly can read updated_at but cannot assign it. The
            // JsonProperty attribute still lets Json.NET set it during deserialization.
            internal set { updatedAt = value; }
        }
    }
}
