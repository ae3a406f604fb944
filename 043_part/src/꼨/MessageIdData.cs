/*
 * Binds the messageId field of a cloud event's data object to a string.
 */
using Newtonsoft.Json;

namespace 꼨 {
    public class MessageIdData {
        [JsonProperty("messageId")]
        public string 꽯꼨 { get; set; }
    }
}
