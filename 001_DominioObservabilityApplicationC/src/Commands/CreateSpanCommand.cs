/*
 * Holds the raw input for one span, bound from snake_case JSON keys, with every field kept as a
 * string. TracesFactory.Create turns it into a SpanModel, reading Metadata as a JSON object and
 * StatusCode as a status name.
 */
using Newtonsoft.Json;

namespace Dominio.Observability.ApplicationCore.DomainModel.Commands
{
    public struct CreateSpanCommand
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("service")]
        public string Service { get; set; }
        [JsonProperty("trace_id")]
        public string TraceId { get; set; }
        [JsonProperty("parent_id")]
        public string ParentId { get; set; }
        [JsonProperty("start_time")]
        public string StartTime { get; set; }
        [JsonProperty("end_time")]
        public string EndTime { get; set; }
        /// <summary>
        /// Must exactly match an OpenTelemetry StatusCode member name, such as "Error", because
        /// Enum.Parse in TracesFactory is case-sensitive.
        /// </summary>
        [JsonProperty("status_code")]
        public string StatusCode { get; set; }
        [JsonProperty("status_message")]
        public string StatusMessage { get; set; }
        [JsonProperty("metadata")]
        public string Metadata { get; set; }
    }
}
