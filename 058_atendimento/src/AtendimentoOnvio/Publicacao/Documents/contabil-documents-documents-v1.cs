/*
 * Json.NET classes for a document upload response. DocumentsUploadV1Dto holds apiVersion, id and a
 * data object describing the stored file. That object nests its parent container, creator, last
 * modifier, permission flags and custom fields. Properties are filled by their JSON names, and
 * absent keys leave defaults: bools read false, numbers 0, dates DateTime.MinValue and nested
 * objects null. Ids are kept as strings, so no Guid parsing happens here.
 */
using System;
using System.Collections.Generic;



namespace atendimento.AtendimentoOnvio.Publicacao.Documents
{

    /// <summary>
    /// Describes the container that holds the document, with its own view paths, child flags and
    /// dates. It repeats several DocumentData fields, such as id, itemType, createdDate and
    /// modifiedDate.
    /// </summary>
    public class ParentItem
    {
        [Newtonsoft.Json.JsonPropertyAttribute("productType")]
        public string ProductType { get; set; }

        /// <summary>
        /// Non-nullable, so Json.NET rejects a JSON null for processingYear or readUserCount rather
        /// than reading it as 0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("processingYear")]
        public int ProcessingYear { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("staffCenterViewPath")]
        public string StaffCenterViewPath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("clientCenterViewPath")]
        public string ClientCenterViewPath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hasFiles")]
        public bool HasFiles { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hasFolders")]
        public bool HasFolders { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hasChildren")]
        public bool HasChildren { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("containerType")]
        public string ContainerType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("readUserCount")]
        public int ReadUserCount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isShared")]
        public bool IsShared { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("createdDate")]
        public DateTime CreatedDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("itemType")]
        public string ItemType { get; set; }
    }

    /// <summary>
    /// CreatedBy and ModifiedBy have the same two fields but are separate types, so a change to one
    /// does not carry over to the other.
    /// </summary>
    public class CreatedBy
    {
        [Newtonsoft.Json.JsonPropertyAttribute("userGuid")]
        public string UserGuid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isCurrentUser")]
        public bool IsCurrentUser { get; set; }
    }

    public class ModifiedBy
    {
        [Newtonsoft.Json.JsonPropertyAttribute("userGuid")]
        public string UserGuid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isCurrentUser")]
        public bool IsCurrentUser { get; set; }
    }

    /// <summary>
    /// Flags for the actions allowed on the item; a missing flag reads as false.
    /// </summary>
    public class Permissions
    {
        [Newtonsoft.Json.JsonPropertyAttribute("read")]
        public bool Read { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("update")]
        public bool Update { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("delete")]
        public bool Delete { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addContents")]
        public bool AddContents { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("move")]
        public bool Move { get; set; }
    }

    /// <summary>
    /// Only clientId is mapped; Json.NET ignores any other custom-field keys by default.
    /// </summary>
    public class CustomFields
    {
        [Newtonsoft.Json.JsonPropertyAttribute("clientId")]
        public string ClientId { get; set; }
    }

    public class DocumentData
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("createdDate")]
        public DateTime CreatedDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("containerId")]
        public string ContainerId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mimeType")]
        public string MimeType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("documentType")]
        public string DocumentType { get; set; }

        /// <summary>
        /// An int holds at most 2,147,483,647, so a larger size does not fit this property.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("originalItemSize")]
        public int OriginalItemSize { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isViewable")]
        public bool IsViewable { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isPasswordProtected")]
        public bool IsPasswordProtected { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("versionId")]
        public string VersionId { get; set; }

        /// <summary>
        /// Elements are declared as object, so Json.NET fills the list with JToken values rather
        /// than typed tags.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("userTags")]
        public List<object> UserTags { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isReadByClientUser")]
        public bool IsReadByClientUser { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("staffCenterViewPath")]
        public string StaffCenterViewPath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("clientCenterViewPath")]
        public string ClientCenterViewPath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// Null when the JSON has no parentItem, so callers must check before reading nested
        /// fields; parentId above is read separately.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("parentItem")]
        public ParentItem ParentItem { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("createdBy")]
        public CreatedBy CreatedBy { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("modifiedBy")]
        public ModifiedBy ModifiedBy { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("itemType")]
        public string ItemType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("permissions")]
        public Permissions Permissions { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("customFields")]
        public CustomFields CustomFields { get; set; }


    }

    /// <summary>
    /// Top-level object of the response; Data carries the document itself.
    /// </summary>
    public class DocumentsUploadV1Dto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("apiVersion")]
        public string ApiVersion { get; set; }

        /// <summary>
        /// Read from the top-level id, not from data.id.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("data")]
        public DocumentData Data { get; set; }
    }


}
