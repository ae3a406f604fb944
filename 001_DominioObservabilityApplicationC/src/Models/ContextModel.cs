/*
 * Pairs a trace id with a span id, serialized under the snake_case keys trace_id and span_id.
 */
using Newtonsoft.Json;
using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.DomainModel.Models
{
    public class ContextModel
    {
        [JsonProperty("trace_id")]
        public string TraceId { get; set; }
        [JsonProperty("span_id")]
        public string SpanId { get; set; }
    }
}
