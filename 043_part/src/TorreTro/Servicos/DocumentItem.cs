/*
 * Describes one document record as it appears in JSON, so Json.NET can map each camelCase key onto
 * a typed property when reading and write the same keys back when writing. Nested objects such as
 * parent, creator, modifier, permissions and custom fields are held by their own types, and
 * DocumentItemResponse carries one instance under its data key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TorreTro.Servicos;

namespace TorreTro.Servicos
{
    public class DocumentItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A missing createdDate leaves DateTime.MinValue rather than null, since DateTime is a
        /// value type; ModifiedDate behaves the same way.
        /// </summary>
        [JsonProperty("createdDate")]
        public DateTime CreatedDate { get; set; }

        [JsonProperty("containerId")]
        public string ContainerId { get; set; }

        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        [JsonProperty("documentType")]
        public string DocumentType { get; set; }

        /// <summary>
        /// Being an int, this holds sizes up to 2,147,483,647.
        /// </summary>
        [JsonProperty("originalItemSize")]
        public int OriginalItemSize { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Absent boolean keys read as false, so they can't be told apart from an explicit false.
        /// </summary>
        [JsonProperty("isViewable")]
        public bool IsViewable { get; set; }

        [JsonProperty("isPasswordProtected")]
        public bool IsPasswordProtected { get; set; }

        [JsonProperty("versionId")]
        public string VersionId { get; set; }

        /// <summary>
        /// Elements have no fixed type, so callers must check each one before use.
        /// </summary>
        [JsonProperty("userTags")]
        public List<object> UserTags { get; set; }

        [JsonProperty("isReadByClientUser")]
        public bool IsReadByClientUser { get; set; }

        [JsonProperty("staffCenterViewPath")]
        public string StaffCenterViewPath { get; set; }

        [JsonProperty("clientCenterViewPath")]
        public string ClientCenterViewPath { get; set; }

        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        [JsonProperty("parentItem")]
        public DocumentParentItem ParentItem { get; set; }

        [JsonProperty("createdBy")]
        public DocumentCreatedBy CreatedBy { get; set; }

        [JsonProperty("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [JsonProperty("modifiedBy")]
        public DocumentModifiedBy ModifiedBy { get; set; }

        [JsonProperty("itemType")]
        public string ItemType { get; set; }

        [JsonProperty("permissions")]
        public DocumentPermissions Permissions { get; set; }

        [JsonProperty("customFields")]
        public DocumentCustomFields CustomFields { get; set; }
    }
}
