/*
 * One sample of a metric, serialized as a timestamp and a value.
 */
using Newtonsoft.Json;

namespace Datadog.Client.Model
{
    public class DatadogMetricPoint
    {
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
        [JsonProperty("value")]
        public double Value { get; set; }
    }
}
