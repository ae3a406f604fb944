/*
 * Newtonsoft.Json data shapes for a batched read: a session header, one batch with its items and
 * counts, and a wrapper for a single offset string. They hold no logic; each property maps to the
 * JSON key named in its JsonProperty attribute. Keys missing from the input leave the field at its
 * initial value. The counts are nullable, so a missing count stays null and can be told apart from
 * 0.
 */
namespace AtualizaOrigemInformacoes
{
    /// <summary>
    /// Holds only the "offset" key; a missing key leaves Offset null.
    /// </summary>
    public class CursorOffset
    {
        private string _offset;

        [Newtonsoft.Json.JsonProperty("offset")]
        public string Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }
    }

    /// <summary>
    /// Header of a session. Every field is nullable or a reference, so an absent key in the JSON
    /// leaves it null.
    /// </summary>
    public class SessaoReidratacao
    {
        private string _rehydrationId;
        /// <summary>
        /// Read from the "createdAt" value. A missing key leaves it null instead of
        /// DateTime.MinValue.
        /// </summary>
        private System.Nullable<System.DateTime> _createdAt;
        private System.Nullable<int> _totalEntries;
        private System.Nullable<int> _remaining;
        private System.Nullable<int> _batchSize;

        [Newtonsoft.Json.JsonProperty("rehydrationId")]
        public string RehydrationId
        {
            get
            {
                return _rehydrationId;
            }
            set
            {
                _rehydrationId = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("createdAt")]
        public System.Nullable<System.DateTime> CreatedAt
        {
            get
            {
                return _createdAt;
            }
            set
            {
                _createdAt = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("totalEntries")]
        public System.Nullable<int> TotalEntries
        {
            get
            {
                return _totalEntries;
            }
            set
            {
                _totalEntries = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("remaining")]
        public System.Nullable<int> Remaining
        {
            get
            {
                return _remaining;
            }
            set
            {
                _remaining = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("batchSize")]
        public System.Nullable<int> BatchSize
        {
            get
            {
                return _batchSize;
            }
            set
            {
                _batchSize = value;
            }
        }
    }

    /// <summary>
    /// One batch: its items plus counts and a cursor, each read from the JSON key shown on its
    /// property.
    /// </summary>
    public class LoteReidratacao
    {
        private string _sessionId;
        private System.Nullable<int> _deliveredInThisBatch;
        private System.Nullable<int> _remaining;
        private System.Nullable<int> _totalDelivered;
        private System.Nullable<int> _totalEntries;
        /// <summary>
        /// Not nullable, so a batch with no "sessionCompleted" key reads as false, not as missing.
        /// </summary>
        private bool _sessionCompleted;
        /// <summary>
        /// Kept as an opaque string; nothing here parses it.
        /// </summary>
        private string _nextCursor;
        /// <summary>
        /// Starts as an empty list, so a batch with no "items" key still gives an empty Items
        /// instead of null.
        /// </summary>
        private System.Collections.Generic.List<꾈.EventoVenda> _items = new System.Collections.Generic.List<꾈.EventoVenda>();

        [Newtonsoft.Json.JsonProperty("sessionId")]
        public string SessionId
        {
            get
            {
                return _sessionId;
            }
            set
            {
                _sessionId = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("items")]
        public System.Collections.Generic.List<꾈.EventoVenda> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        /// <summary>
        /// For example, a batch with "deliveredInThisBatch":50 and no "remaining" key gives
        /// DeliveredInThisBatch 50 and Remaining null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deliveredInThisBatch")]
        public System.Nullable<int> DeliveredInThisBatch
        {
            get
            {
                return _deliveredInThisBatch;
            }
            set
            {
                _deliveredInThisBatch = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("remaining")]
        public System.Nullable<int> Remaining
        {
            get
            {
                return _remaining;
            }
            set
            {
                _remaining = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("totalDelivered")]
        public System.Nullable<int> TotalDelivered
        {
            get
            {
                return _totalDelivered;
            }
            set
            {
                _totalDelivered = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("totalEntries")]
        public System.Nullable<int> TotalEntries
        {
            get
            {
                return _totalEntries;
            }
            set
            {
                _totalEntries = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("sessionCompleted")]
        public bool SessionCompleted
        {
            get
            {
                return _sessionCompleted;
            }
            set
            {
                _sessionCompleted = value;
            }
        }
        [Newtonsoft.Json.JsonProperty("nextCursor")]
        public string NextCursor
        {
            get
            {
                return _nextCursor;
            }
            set
            {
                _nextCursor = value;
            }
        }
    }
}
