/*
 * Defines the JSON messages exchanged over the socket and a check on their type. SocketMessage and
 * Metadata use Json.NET's ShouldSerialize convention, where a public bool method named after a
 * property decides whether that property is written, so default or empty values stay out of
 * outgoing JSON. GenericReturn parses a raw message loosely to read only data.type and
 * data.message_uuid.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Net;
using SyleTor.Model.Enums;

namespace SyleTor.Model
{
    /// <summary>
    /// Its ShouldSerialize methods drop a zero StatusCode, a null or empty Code and Status, a null
    /// Data, Update and Metadata, and an Action of None.
    /// </summary>
    public class SocketMessage
    {
        [JsonProperty("statusCode")]
        public HttpStatusCode StatusCode { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("data")]
        public Data Data { get; set; }
        [JsonProperty("update")]
        public Update Update { get; set; }
        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }
        [JsonProperty("action")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageAction Action { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        public bool ShouldSerializeStatusCode()
        {
            return StatusCode != 0;
        }
        public bool ShouldSerializeCode()
        {
            return !string.IsNullOrEmpty(Code);
        }
        public bool ShouldSerializeData()
        {
            return Data != null;
        }
        public bool ShouldSerializeMetadata()
        {
            return Metadata != null;
        }
        public bool ShouldSerializeUpdate()
        {
            return Update != null;
        }
        public bool ShouldSerializeAction()
        {
            return Action != MessageAction.None;
        }
        public bool ShouldSerializeStatus()
        {
            return !string.IsNullOrEmpty(Status);
        }
    }
    public class Metadata
    {
        [JsonProperty("message_uuid")]
        public Guid MessageUuid { get; set; }
        [JsonProperty("received_at")]
        public DateTime ReceivedAt { get; set; }
        /// <summary>
        /// Guid.Empty and DateTime.MinValue are the unset defaults, so a Metadata with neither
        /// value set serializes as an empty object.
        /// </summary>
        public bool ShouldSerializeMessageUuid()
        {
            return MessageUuid != Guid.Empty;
        }
        public bool ShouldSerializeReceivedAt()
        {
            return ReceivedAt != DateTime.MinValue;
        }
    }
    public class Data
    {
        [JsonProperty("message_uuid")]
        public Guid MessageUuid { get; set; }
        /// <summary>
        /// Untyped, so nested metadata is kept as whatever Json.NET builds for it.
        /// </summary>
        [JsonProperty("metadata")]
        public object Metadata { get; set; }
        [JsonProperty("status")]
        public MessageStatus Status { get; set; }
        [JsonProperty("received_at")]
        public DateTime ReceivedAt { get; set; }
        [JsonProperty("action")]
        public string Action { get; set; }
        /// <summary>
        /// Type is written by name, while Status has no converter attribute here.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType Type { get; set; }
        public bool ShouldSerializeMessageUuide()
        {
            return MessageUuid != Guid.Empty;
        }
        public bool ShouldSerializeMetadata()
        {
            return Metadata != null;
        }
        public bool ShouldSerializeStatus()
        {
            return Status != MessageStatus.NONE;
        }
        public bool ShouldSerializeCreatedAt()
        {
            return ReceivedAt != DateTime.MinValue;
        }
        public bool ShouldSerializeAction()
        {
            return !string.IsNullOrEmpty(Action);
        }
        public bool ShouldSerializeType()
        {
            return Type != MessageType.None;
        }

    }
    public class Update
    {        
        [JsonProperty("response")]
        public string Response { get; set; }
        public bool ShouldSerializeDocumentUrl()
        {
            return !string.IsNullOrEmpty(Response);
        }
    }

    /// <summary>
    /// Reads only the data member and leaves it untyped, so any JSON object, array or value is
    /// accepted at this stage.
    /// </summary>
    public class SocketMessageGeneric
    {
        [JsonProperty("data")]
        public object Data { get; set; }
    }

    public class GenericData
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("message_uuid")]
        public Guid MessageUuid { get; set; }
    }

    /// <summary>
    /// messageGenericData keeps the data parsed by the last isValidType call that got past the
    /// first parse, so it can be read after the call returns.
    /// </summary>
    public class GenericReturn
    {
        public SocketMessageGeneric messageGeneric { get; set; }
        public GenericData messageGenericData { get; set; }

        /// <summary>
        /// Parses the message, turns its data member back into JSON text with ToString and parses
        /// that text as GenericData. A missing type is accepted, while a known name must match
        /// exactly, case included. For example, data {"type":"DOMINIO_CONTABIL_BOT"} gives true,
        /// {"type":"dominio_contabil_bot"} or {"type":"OTHER"} gives false, and {} gives true.
        /// </summary>
        public bool isValidType(string message)
        {
            try
            {
                SocketMessageGeneric messageGeneric = JsonConvert.DeserializeObject<SocketMessageGeneric>(message);
                this.messageGenericData = JsonConvert.DeserializeObject<GenericData>(messageGeneric.Data.ToString());
                
                if (messageGenericData.Type == null)
                    return true;                

                string type = messageGenericData.Type;

                switch (type)
                {                    
                    case "None":
                    case "DOMINIO_CONTABIL_BOT":                        
                    case "DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT":
                    case "DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS":
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Invalid JSON, a missing or null data member, and data that doesn't parse as an
                // object all end here as false instead of throwing.
                return false;
            }
        }
    }
}
