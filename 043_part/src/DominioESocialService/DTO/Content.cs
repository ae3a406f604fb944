/*
 * Shapes a JSON message response: ResponseMensagemContent adds a content object to ResponseBase,
 * and Content holds ids, origin, request date, a Payload and its Metadata.
 */
using Newtonsoft.Json;
using System;

namespace DominioESocialService.DTO
{
    public class ResponseMensagemContent : ResponseBase
    {
        [JsonProperty("content")]
        public Content Content { get; set; }
    }

    public class Content
    {
        [JsonProperty("messageId")]
        public string MessageId { get; set; }

        [JsonProperty("companyId")]
        public Guid CompanyId { get; set; }

        [JsonProperty("clientId")]
        public Guid ClientId { get; set; }

        [JsonProperty("messageOrigin")]
        public string MessageOrigin { get; set; }

        /// <summary>
        /// A missing requestDate leaves the default DateTime; an explicit null cannot convert to
        /// this non-nullable type.
        /// </summary>
        [JsonProperty("requestDate")]
        public DateTime RequestDate { get; set; }

        [JsonProperty("payload")]
        public Payload Payload { get; set; }

        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }
    }
}
