using System;
using Newtonsoft.Json;

namespace 꼨 {
    /// <summary>
    /// Cloud event that NotificadorWebSocket sends, its data only a messageId. Ids stay strings
    /// here and are never parsed as Guids.
    /// </summary>
    public class MessageCloudEvent {

        [JsonProperty("specversion")]
        public String 꾗꼢 { get; set; }

        [JsonProperty("id")]
        public string 꾗꾏 { get; set; }

        [JsonProperty("source")]
        public string 꾗꽈 { get; set; }

        [JsonProperty("type")]
        public string 꾗꾓 { get; set; }

        [JsonProperty("comtrbluemooncompanyid")]
        public string 꽯꽀 { get; set; }

        [JsonProperty("comtrbluemooncontactid")]
        public string 꽯꽫 { get; set; }

        /// <summary>
        /// Only messageId is read from the payload; any other keys are dropped.
        /// </summary>
        [JsonProperty("data")]
        public MessageIdData 꽯꼻 { get; set; }
    }
}
