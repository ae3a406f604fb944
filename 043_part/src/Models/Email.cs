/*
 * Wraps one address string, sent under the JSON key "email", plus a type. PersonJsonService fills
 * in only the address.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Models
{
    public class Email
    {
        private string emailAddress;

        [DefaultValue("")]
        [JsonProperty("email")]
        public string EmailAddress { get => emailAddress; set => emailAddress = value; }

        private string type;

        [DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get => type; set => type = value; }
    }
}
