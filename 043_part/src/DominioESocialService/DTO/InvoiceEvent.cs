/*
 * Maps an invoice event: the outer object carries company, client and event ids, origin and
 * request date, and nests an InvoiceEventPayload that wraps an Origem object under the same key.
 */
using Newtonsoft.Json;
using System;

namespace DominioESocialService.DTO
{
    public class InvoiceEvent
    {
        [JsonProperty("companyId")]
        public Guid CompanyId { get; set; }

        [JsonProperty("clientId")]
        public Guid ClientId { get; set; }

        [JsonProperty("eventId")]
        public string EventId { get; set; }

        [JsonProperty("messageOrigin")]
        public string MessageOrigin { get; set; }

        [JsonProperty("requestDate")]
        public DateTime RequestDate { get; set; }

        /// <summary>
        /// The key is capitalised, unlike the camelCase keys around it; Newtonsoft writes this
        /// exact casing.
        /// </summary>
        [JsonProperty("Payload")]
        public InvoiceEventPayload Payload { get; set; }
    }

    public class InvoiceEventPayload
    {
        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("institution")]
        public string Institution { get; set; }

        [JsonProperty("partner")]
        public string Partner { get; set; }

        /// <summary>
        /// Nested under the same "Payload" key, so the JSON has Payload inside Payload.
        /// </summary>
        [JsonProperty("Payload")]
        public Origem Payload { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
