/*
 * Holds one event in the form sent to the events endpoint. Title and Text serialize under their
 * own names, AlertType is written as its enum name, and CustomTags is not written itself but feeds
 * Tags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Datadog.Client.Model
{
    public class DatadogEvent
    {
        public string Title { get; set; }
        public string Text { get; set; }
        [JsonIgnore]
        public List<Tuple<string, string>> CustomTags { get; set; }
        /// <summary>
        /// Lowercases both parts of each pair, so ("Env", "Prod") becomes "env:prod"; a null
        /// CustomTags gives null.
        /// </summary>
        public IEnumerable<string> Tags => CustomTags?.Select(x => x.Item1.ToLower() + ":" + x.Item2.ToLower());
        [JsonProperty("aggregation_key")]
        public string AggregationKey { get; set; }
        [JsonProperty("alert_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public DatadogAlertType AlertType { get; set; }

        public DatadogEvent()
        {
            CustomTags = new List<Tuple<string, string>>();
        }
    }

    public enum DatadogAlertType
    {
        error,
        warning
    }
}
