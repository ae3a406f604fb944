using System.Collections.Generic;

namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Pedido enviado pelo WebSocket; os nomes são os campos do JSON.
    /// </summary>
    public class WebSocketSendMessage
    {
        public string action { get; set; }
        public string workflow_id { get; set; }
        public string query { get; set; }
        public bool is_persistence_allowed { get; set; }
        public string conversation_id { get; set; }
        public List<ChatHistoryItem> chat_history { get; set; }
    }
}
