/*
 * Holds one phone number with optional branch and type strings. PersonJsonService sets only
 * Number, so the other two stay null and are omitted from its JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Models
{
    public class Phone
    {
        private string number;

        [DefaultValue("")]
        [JsonProperty("number")]
        public string Number { get => number; set => number = value; }

        private string branch;

        [DefaultValue("")]
        [JsonProperty("branch")]
        public string Branch { get => branch; set => branch = value; }

        private string type;

        [DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get => type; set => type = value; }
    }
}
