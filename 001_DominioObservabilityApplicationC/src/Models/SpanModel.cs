/*
 * Domain form of a span, built by TracesFactory and passed to ITracesRepository.Add. Start and end
 * times stay strings, attributes are a free-form map, and events are a sequence of EventModel.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OpenTelemetry.Context.Propagation;
using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.DomainModel.Models
{
    public class SpanModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// TracesFactory leaves this null.
        /// </summary>
        [JsonProperty("context")]
        public ContextModel Context { get; set; }
        [JsonProperty("trace_id")]
        public string TraceId { get; set; }
        [JsonProperty("parent_id")]
        public string ParentId { get; set; }
        [JsonProperty("start_time")]
        public string StartTime { get; set; }
        [JsonProperty("end_time")]
        public string EndTime { get; set; }
        /// <summary>
        /// With Newtonsoft's default settings, this enum is written as its number, not its name.
        /// </summary>
        [JsonProperty("status_code")]
        public StatusCode StatusCode { get; set; }
        [JsonProperty("status_message")]
        public string StatusMessage { get; set; }
        [JsonProperty("attributes")]
        public IDictionary<string, object> Attributes { get; set; }
        [JsonProperty("events")]
        public IEnumerable<EventModel> Events { get; set; }
    }
}
