/*
 * Event message whose content key carries a CompanyCommunication record on top of the shared
 * EventMessage fields.
 */
using Newtonsoft.Json;

namespace Messages {
    public class CompanyCommunicationEvent : EventMessage {
        private Communication.CompanyCommunication content;

        [JsonProperty("content")]
        public Communication.CompanyCommunication Content {
            get {
                return content;
            }
            set {
                content = value;
            }
        }
    }
}
