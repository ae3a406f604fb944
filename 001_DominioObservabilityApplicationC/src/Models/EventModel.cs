/*
 * Describes one span event by name, message and timestamp. The timestamp is kept as an unparsed
 * string, just as span times are.
 */
using Newtonsoft.Json;
using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.DomainModel.Models
{
    public class EventModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }
    }
}
