/*
 * Holds one company communication record: company and client identifiers, a request date and a
 * message id. Each property is bound to a camelCase JSON key through Json.NET attributes, so the
 * record can be read from or written into message content.
 */
using Newtonsoft.Json;
using System;

namespace Communication {
    public class CompanyCommunication {
        private System.Guid companyId;
        private System.Guid clientId;
        private System.DateTime requestDate;
        /// <summary>
        /// Stays null when the JSON has no messageId key, because nothing else initializes it.
        /// </summary>
        private string messageId;

        [JsonProperty("companyId")]
        public System.Guid CompanyId {
            get {
                return companyId;
            }
            set {
                companyId = value;
            }
        }

        [JsonProperty("clientId")]
        public System.Guid ClientId {
            get {
                return clientId;
            }
            set {
                clientId = value;
            }
        }

        [JsonProperty("requestDate")]
        public System.DateTime RequestDate {
            get {
                return requestDate;
            }
            set {
                requestDate = value;
            }
        }

        [JsonProperty("messageId")]
        public string MessageId {
            get {
                return messageId;
            }
            set {
                messageId = value;
            }
        }
    }
}
