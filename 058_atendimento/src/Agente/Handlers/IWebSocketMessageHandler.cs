/*
 * Declares the message envelope contract: four properties that Newtonsoft.Json reads and writes
 * under the exact names Type, MessageType, MessageId and ContentMessage.
 */
namespace atendimento.Agente.Handlers
{
    public interface IWebSocketMessageHandler
    {
        [Newtonsoft.Json.JsonProperty("Type")]
        string Type { get; set; }
        
        [Newtonsoft.Json.JsonProperty("MessageType")]
        string MessageType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("MessageId")]
        string MessageId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ContentMessage")]
        WebSocketContentMessage ContentMessage { get; set; }
    }
}
