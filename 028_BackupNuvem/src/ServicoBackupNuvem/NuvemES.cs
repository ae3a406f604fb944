/*
 * Defines plain data classes that Newtonsoft.Json maps to and from JSON: one holds response header
 * values keyed by their header names, one describes an uploaded part, and one describes an owner.
 * Each class exposes backing fields through get/set properties, and the JSON key comes from the
 * attribute rather than the property name, so renaming a property does not change the JSON format.
 * The classes hold no logic and share no state; they are filled by deserialization or by direct
 * assignment.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.UI;

namespace ServicoBackupNuvem
{
    #region Data Models

    /// <summary>
    /// Keys are the literal hyphenated header names, so a JSON object built from headers binds here
    /// only when its keys match these strings, which Newtonsoft compares case-insensitively by
    /// default when reading.
    /// </summary>
    public class S3ResponseHeaders
    {
        /// <summary>
        /// Every value stays a string, including the two date headers, so deserialization does no
        /// parsing or format checking on them.
        /// </summary>
        private System.String amzId2, amzRequestId, date, abortDate, abortRuleId, contentType, transferEncoding, server;
        /// <summary>
        /// Ignore drops the key when serializing a null value, and it leaves the property unchanged
        /// when reading an explicit JSON null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("x-amz-id-2", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String AmzId2 { get { return amzId2; } set { amzId2 = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("x-amz-request-id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String AmzRequestId { get { return amzRequestId; } set { amzRequestId = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("date", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String Date { get { return date; } set { date = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("x-amz-abort-date", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String AbortDate { get { return abortDate; } set { abortDate = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("x-amz-abort-rule-id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String AbortRuleId { get { return abortRuleId; } set { abortRuleId = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("content-type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String ContentType { get { return contentType; } set { contentType = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("transfer-encoding", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String TransferEncoding { get { return transferEncoding; } set { transferEncoding = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("server", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String Server { get { return server; } set { server = value; } }
    }

    public class S3Part
    {
        /// <summary>
        /// Nullable numbers keep "absent" distinct from zero: a part object with no PartNumber key
        /// leaves null here, not 0, and the key is omitted again on output.
        /// </summary>
        private System.Nullable<System.Int64> partNumber;
        /// <summary>
        /// Newtonsoft parses the timestamp text into a DateTimeOffset, so a malformed timestamp
        /// makes deserialization throw instead of yielding null.
        /// </summary>
        private System.Nullable<System.DateTimeOffset> lastModified;
        /// <summary>
        /// The ETag is stored exactly as received, and any surrounding quotes are not stripped.
        /// </summary>
        private System.String eTag;
        private System.Nullable<System.Int64> size;
        [Newtonsoft.Json.JsonPropertyAttribute("PartNumber", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Int64> PartNumber { get { return partNumber; } set { partNumber = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("LastModified", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.DateTimeOffset> LastModified { get { return lastModified; } set { lastModified = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("ETag", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String ETag { get { return eTag; } set { eTag = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("Size", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Int64> Size { get { return size; } set { size = value; } }
    }

    /// <summary>
    /// The owner keys keep their exact capitalization, "ID" and "DisplayName", when serialized.
    /// </summary>
    public class S3Owner
    {
        private System.String id, displayName;
        [Newtonsoft.Json.JsonPropertyAttribute("ID", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String Id { get { return id; } set { id = value; } }
        [Newtonsoft.Json.JsonPropertyAttribute("DisplayName", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.String DisplayName { get { return displayName; } set { displayName = value; } }
    }

    #endregion
}
