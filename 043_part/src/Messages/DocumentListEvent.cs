/*
 * Event message that carries one page of a document listing under the capitalized JSON key Data.
 */
using Newtonsoft.Json;

namespace Messages {
    public class DocumentListEvent : EventMessage {
        private Communication.DocumentPage data;

        [JsonProperty("Data")]
        public Communication.DocumentPage Data {
            get {
                return data;
            }
            set {
                data = value;
            }
        }
    }
}
