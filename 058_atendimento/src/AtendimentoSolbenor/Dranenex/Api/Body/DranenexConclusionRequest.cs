/*
 * Defines the JSON body sent to the remote API when a conclusion is recorded, plus its reply, with
 * Newtonsoft attributes mapping the C# properties to snake_case names. Optional string properties
 * are left out of the output when null or empty, through Json.NET's ShouldSerialize naming
 * convention. The three id properties carry formatGUIDforDranenex. That converter reshapes id text
 * only when JSON is read into this class and writes it back out unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{


    public class DranenexConclusionRequest
    {
        [JsonProperty("contabil_task_id")]
        public string isContabilTaskId { get; set; }
        [JsonProperty("sequential_id")]
        public string isSequentialId { get; set; }
        /// <summary>
        /// The converter only changes client_id when JSON is deserialized into this class;
        /// serialization writes the string exactly as set.
        /// </summary>
        [JsonConverter(typeof(formatGUIDforDranenex))]
        [JsonProperty("client_id")]
        public string isClientId { get; set; }
        /// <summary>
        /// client_id and competence have no ShouldSerialize method, so they are written on every
        /// send, as null when unset.
        /// </summary>
        [JsonProperty("competence")]
        public string isCompetence { get; set; }
        /// <summary>
        /// A DateTime is never null, so conclusion_date is always written, as the default DateTime
        /// if the caller never set it.
        /// </summary>
        [JsonProperty("conclusion_date")]
        public DateTime idtConclusionDate { get; set; }
        [JsonProperty("document_identifier")]
        public string isDocumentIdentifier { get; set; }
        [JsonProperty("document_link")]
        public string isDocumentLink { get; set; }
        [JsonConverter(typeof(formatGUIDforDranenex))]
        [JsonProperty("company_id")]
        public string isCompanyId { get; set; }
        [JsonConverter(typeof(formatGUIDforDranenex))]
        [JsonProperty("user_id")]
        public string isUserId { get; set; }
        [JsonProperty("initial_competence")]
        public string isInitialCompetence { get; set; }
        [JsonProperty("final_competence")]
        public string isFinalCompetence { get; set; }

        public bool ShouldSerializeisContabilId()
        {
            return !string.IsNullOrEmpty(isContabilTaskId);
        }

        /// <summary>
        /// Json.NET calls a public bool method named ShouldSerialize plus the property name before
        /// writing that property; returning false for a null or empty value omits
        /// document_identifier entirely instead of writing null or "". The other methods in this
        /// class follow the same pattern for their properties.
        /// </summary>
        public bool ShouldSerializeisDocumentIdentifier()
        {
            return !string.IsNullOrEmpty(isDocumentIdentifier);
        }

        public bool ShouldSerializeisDocumentLink()
        {
            return !string.IsNullOrEmpty(isDocumentLink);
        }

        public bool ShouldSerializeisUserId()
        {
            return !string.IsNullOrEmpty(isUserId);
        }

        public bool ShouldSerializeisCompanyId()
        {
            return !string.IsNullOrEmpty(isCompanyId);
        }

        public bool ShouldSerializeisContabilTaskId()
        {
            return !string.IsNullOrEmpty(isContabilTaskId);
        }

        public bool ShouldSerializeisSequentialId()
        {
            return !string.IsNullOrEmpty(isSequentialId);
        }

        public bool ShouldSerializeisFinalCompetence()
        {
            return !string.IsNullOrEmpty(isFinalCompetence);
        }
        public bool ShouldSerializeisInitialCompetence()
        {
            return !string.IsNullOrEmpty(isInitialCompetence);
        }

    }

    /// <summary>
    /// Reply to a conclusion: isId receives the "_id" field of the response body.
    /// </summary>
    public class DranenexConclusionResponse
    {
        [JsonProperty("_id")]
        public string isId { get; set; }

    }

    public class formatGUIDforDranenex : JsonConverter
    {

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Uppercases, trims and strips every hyphen from the raw token, so " ab-12-cd "
            // becomes "AB12CD".
            return (reader.Value.ToString().ToUpperInvariant().Trim().Replace("-", ""));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        /// <summary>
        /// Reading is enabled so that ReadJson runs when the attributed properties are
        /// deserialized.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the value through JToken without any change, so serialized ids keep whatever
            // case and hyphens the caller gave them.
            JToken t = JToken.FromObject(value);
            t.WriteTo(writer);
        }

    }
}
