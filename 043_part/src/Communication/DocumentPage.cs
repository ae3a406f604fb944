/*
 * Models one page of a document listing: a flag telling whether more pages follow, a package flag
 * and the page's DocumentItem entries, each bound to a camelCase JSON key.
 */
using System.Collections.Generic;

namespace Communication {
    public class DocumentPage {
        private bool hasMore;

        private bool package;

        /// <summary>
        /// Left null when the JSON has no items key, so callers have to handle null as well as an
        /// empty list.
        /// </summary>
        private System.Collections.Generic.List<DocumentItem> items;

        [Newtonsoft.Json.JsonProperty("hasMore")]
        public bool HasMore {
            get {
                return hasMore;
            }
            set {
                hasMore = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("package")]
        public bool Package {
            get {
                return package;
            }
            set {
                package = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("items")]
        public System.Collections.Generic.List<DocumentItem> Items {
            get {
                return items;
            }
            set {
                items = value;
            }
        }
    }
}
