/*
 * Holds a metric series for the v2 series request: name, numeric type, points and tags. The
 * internal TypeValue and Tags are serialized through their JsonProperty attributes in place of
 * Type and CustomTags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Datadog.Client.Model
{
    public class DatadogMetric
    {
        [JsonProperty("metric")]
        public string Metric { get; set; }
        [JsonIgnore]
        public MetricType Type { get; set; }
        [JsonProperty("type")]
        internal int TypeValue => (int)Type;
        [JsonProperty("points")]
        public List<DatadogMetricPoint> Points { get; set; }
        [JsonIgnore]
        public List<Tuple<string, string>> CustomTags { get; set; } = new List<Tuple<string, string>>();

        [JsonProperty("tags")]
        internal List<string> Tags
        {
            get
            {
                // Gives null for a null or empty tag list, otherwise "key:value" strings.
                if (CustomTags?.Any() != true) return null;
                return CustomTags.Select(tag => tag.Item1 + ":" + tag.Item2).ToList();
            }
        }

        public DatadogMetric()
        {
            CustomTags = new List<Tuple<string, string>>();
        }
    }

    public enum MetricType
    {
        Unspecified = 0,
        Count = 1,
        Rate = 2,
        Gauge = 3
    }
}
