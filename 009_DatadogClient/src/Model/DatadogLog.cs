/*
 * Holds one log entry with message, status, service, ddsource and ddtags fields, as sent to the
 * logs intake. CustomTags is not serialized itself and only supplies the ddtags string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Datadog.Client.Model
{
    public class DatadogLog
    {
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonIgnore]
        private string _service;
        [JsonProperty("service")]
        public string Service { get => this._service; set => this._service = value; }
        [JsonProperty("ddsource")]
        public string DdSource { get; set; }
        [JsonIgnore]
        public List<Tuple<string, string>> CustomTags { get; set; }
        [JsonProperty("ddtags")]
        public string Tags
        {
            // Joins the pairs into one string with a comma after every pair, so env prod and team
            // a give "env:prod,team:a,". No tags gives an empty string, and a null list gives
            // null.
            get
            {
                if (CustomTags == null) return null;

                var tagsStringBuilder = new StringBuilder();
                foreach (var customTag in CustomTags)
                {
                    tagsStringBuilder.Append(customTag.Item1 + ":" + customTag.Item2 + ",");
                }
                return tagsStringBuilder.ToString();
            }
        }

        public DatadogLog()
        {
            this.CustomTags = new List<Tuple<string, string>>();
        }
    }
}
