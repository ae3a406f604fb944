using System.Collections.Generic;

namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// O que um quadro recebido pelo WebSocket trouxe: trecho da resposta, id da conversa e custos.
    /// </summary>
    public class WebSocketMessageResult
    {
        public string Answer { get; set; }
        public string ConversationId { get; set; }
        public Dictionary<string, object> CostTracker { get; set; }
    }
}
