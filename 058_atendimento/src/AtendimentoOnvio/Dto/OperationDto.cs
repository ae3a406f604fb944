/*
 * Json.NET shapes for a response envelope and an asynchronous operation record. PayloadDto pairs
 * an HTTP status under returnStatus with any object under returnObject.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace atendimento.AtendimentoOnvio.Dto
{
    public class PayloadDto
    {
        [JsonProperty("returnStatus")]
        public HttpStatusCode status;

        [JsonProperty("returnObject")]
        public object returnObject;

        public PayloadDto()
        {
        }
    }

    public class OperationDto
    {
        [JsonProperty("id")]
        public Guid id { get; set; }

        [JsonProperty("createdDateTime")]
        public DateTime createdDateTime { get; set; }

        [JsonProperty("lastActionDateTime")]
        public DateTime lastActionDateTime { get; set; }

        [JsonProperty("status")]
        public atendimento.Enums.OperationStatus status { get; set; }

        [JsonProperty("resourceLocation")]
        public String resourceLocation { get; set; }

        /// <summary>
        /// The data value is kept as a raw string, not parsed into an object.
        /// </summary>
        [JsonProperty("data")]
        public String data { get; set; }

    }
}
