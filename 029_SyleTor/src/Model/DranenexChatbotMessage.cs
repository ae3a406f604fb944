/*
 * JSON shape of a chatbot message, mapping snake_case keys to properties, with the requesting
 * customer user nested inside it.
 */
using Newtonsoft.Json;
using System;

namespace SyleTor.Model
{
    public class DranenexChatbotMessage
    {
        [JsonProperty("client_id")]
        public Guid ClientId { get; set; }

        [JsonProperty("work_id")]
        public Guid WorkId { get; set; }

        /// <summary>
        /// Typed as object, so the work_load value is kept as whatever Json.NET builds for it, with
        /// no fixed schema.
        /// </summary>
        [JsonProperty("work_load")]
        public object Workload { get; set; }

        [JsonProperty("customer_user")]
        public RequestedByClientUserContact RequestedByClientUserContact { get; set; }

        [JsonProperty("response")]
        public string Response { get; set; }

        [JsonProperty("create_date")]
        public DateTime CreateDate { get; set; }
    }

    public class RequestedByClientUserContact
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
