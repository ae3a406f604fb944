/*
 * Holds a timer series for the v1 series request, with its type always "timer". CustomPoints and
 * CustomTags are not serialized themselves; Points and Tags turn them into lists of strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;

namespace Datadog.Client.Model
{
    public class DatadogTimerMetric
    {
        [JsonIgnore]
        private string _metric;
        [JsonProperty("metric")]
        public string Metric { get => _metric; set => _metric = value; }
        [JsonProperty("type")]
        public string Type { get; private set; } = "timer";
        [JsonIgnore]
        public List<Tuple<long, double>> CustomPoints { get; set; }
        [JsonProperty("points")]
        public List<List<string>> Points => CustomPoints.Select(x =>
        {
            List<string> point = new List<string>();
            point.Add(x.Item1.ToString());
            // The invariant culture keeps the decimal separator the same
            // on every machine.
            point.Add(x.Item2.ToString(CultureInfo.InvariantCulture));
            return point;
        }).ToList<List<string>>();
        [JsonIgnore]
        public List<Tuple<string, string>> CustomTags { get; set; }
        [JsonProperty("tags")]
        public List<string> Tags
        {
            get
            {
                // A null list gives null, but an empty list gives an empty array, unlike
                // DatadogMetric, which gives null for no tags.
                if (CustomTags == null) return null;
                var tags = new List<string>();
                foreach (var t in CustomTags)
                {
                    tags.Add(t.Item1 + ":" + t.Item2);
                }
                return tags;
            }
        }

        public DatadogTimerMetric()
        {
            CustomTags = new List<Tuple<string, string>>();
        }
    }
}
