/*
 * JSON model of an event envelope, holding event, company and client ids, a request date, and a
 * nested Message payload.
 */
using Newtonsoft.Json;
using System;

namespace TorreTro_cSharp
{
    public class Event
    {
        [JsonProperty("eventId")]
        public Guid EventId { get; set; }
        [JsonProperty("companyId")]
        public Guid CompanyId { get; set; }
        [JsonProperty("clientId")]
        public Guid ClientId { get; set; }
        [JsonProperty("requestDate")]
        public DateTime RequestDate { get; set; }
        [JsonProperty("payload")]
        public Message Payload { get; set; }
    }
}
