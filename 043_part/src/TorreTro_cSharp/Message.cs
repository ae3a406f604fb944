/*
 * JSON model of a message carried inside an Event: its origin, message origin and type, request
 * date, and the MessagePayload body.
 */
using atendimento.Enums;
using Newtonsoft.Json;
using System;

namespace TorreTro_cSharp
{
    public class Message
    {
        #region Properties

        [JsonProperty("origin")]
        public string Origin { get; set;}
        [JsonProperty("payload")]
        public MessagePayload Payload { get; set; }
        [JsonProperty("messageOrigin")]
        public string MessageOrigin { get; set;}
        [JsonProperty("messageType")]
        public string MessageType { get; set;}
        [JsonProperty("requestDate")]
        public DateTime RequestDate { get; set; }

        #endregion
    }
}
