using System.Collections.Generic;

namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Perguntas e respostas da conversa e o id que o serviço deu a ela; vão em cada pedido.
    /// </summary>
    public class ChatHistory
    {
        public string ConversationId { get; private set; }
        public List<ChatHistoryItem> chat_history { get; } = new List<ChatHistoryItem>();

        public void AddMessage(string query, string answer)
        {
            chat_history.Add(new ChatHistoryItem { query = query, answer = answer });
        }

        public void SetConversationId(string conversationId)
        {
            ConversationId = conversationId;
        }

        public void Clear()
        {
            chat_history.Clear();
            ConversationId = null;
        }
    }

    public class ChatHistoryItem
    {
        public string query { get; set; }
        public string answer { get; set; }
    }
}
