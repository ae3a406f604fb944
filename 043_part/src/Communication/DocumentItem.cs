/*
 * Describes one document entry of a paged listing and gathers the constants used with accounting
 * entry documents. DocumentItem only maps JSON keys to properties. AccountingEntryConstants adds
 * fixed codes, XML wrapper tags, a host, a path template and one static last query date shared by
 * the whole process.
 */
namespace Communication {
    public class DocumentItem {
        private System.Guid id;
        private System.DateTime created;
        private string shortUrl;
        private System.DateTime shortUrlCreatedAt;
        private string location;
        private System.Guid clientId;

        [Newtonsoft.Json.JsonProperty("id")]
        public System.Guid Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("created")]
        public System.DateTime Created {
            get {
                return created;
            }
            set {
                created = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("shortUrl")]
        public string ShortUrl {
            get {
                return shortUrl;
            }
            set {
                shortUrl = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("shortUrlCreatedAt")]
        public System.DateTime ShortUrlCreatedAt {
            get {
                return shortUrlCreatedAt;
            }
            set {
                shortUrlCreatedAt = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("location")]
        public string Location {
            get {
                return location;
            }
            set {
                location = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("clientId")]
        public System.Guid ClientId {
            get {
                return clientId;
            }
            set {
                clientId = value;
            }
        }
    }

    public class AccountingEntryConstants {
        public const int EntryTypeCode = 4;
        public const int EntrySubtypeCode = 5;
        /// <summary>
        /// The opening and closing tags are meant to wrap entries together in one XML root; the
        /// opening tag fixes the version attribute at 1.00.
        /// </summary>
        public const string XmlOpeningTag = "<lancamentoscontabeis versao=\"1.00\">";
        public const string XmlClosingTag = "</lancamentoscontabeis>";
        public const int FirstPage = 1;
        public const int DefaultVersion = 1;
        public const string Host = "onvio.com.br";
        /// <summary>
        /// The {id} token is literal text in this constant and has to be replaced with a real
        /// identifier before the path is requested.
        /// </summary>
        public const string ReceivedDocumentPath = "api/br-accounting-entry/v1/documents/{id}/received";
        /// <summary>
        /// The only mutable member: a static field shared by every caller in the process and null
        /// until first assigned. This class gives readers and writers no synchronization.
        /// </summary>
        public static System.Nullable<System.DateTime> LastQueryDate;
    }
}
