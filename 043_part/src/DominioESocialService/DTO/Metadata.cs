/*
 * Holds trace strings and the receive time that travel with a Content message.
 */
using Newtonsoft.Json;
using System;

namespace DominioESocialService.DTO
{
    public class Metadata
    {
        [JsonProperty("traceparent")]
        public string Traceparent { get; set; }

        [JsonProperty("spanParent")]
        public string SpanParent { get; set; }

        [JsonProperty("receivedAt")]
        public DateTime ReceivedAt { get; set; }
    }
}
