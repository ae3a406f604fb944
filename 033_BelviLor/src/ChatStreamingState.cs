namespace BelviLor
{
    /// <summary>
    /// Encapsula o estado de streaming do chat.
    /// </summary>
    public sealed class ChatStreamingState
    {
        /// <summary>
        /// ID do streaming atual. Null quando não há streaming ativo.
        /// </summary>
        public string CurrentStreamingId { get; set; }

        /// <summary>
        /// Conteúdo acumulado do streaming atual.
        /// </summary>
        public string AccumulatedContent { get; set; } = string.Empty;

        /// <summary>
        /// ID do streaming a ser exibido na UI (pode ser diferente do atual se o usuário trocou de sessão).
        /// </summary>
        public string CurrentStreamingIdForUI { get; set; }

        /// <summary>
        /// Limpa o estado de streaming.
        /// </summary>
        public void Clear()
        {
            // Resets both IDs to null and content to empty, so a cleared state reads the same as a
            // freshly created one.
            CurrentStreamingId = null;
            AccumulatedContent = string.Empty;
            // The UI ID is cleared too, so after Clear nothing remains to display even if it had
            // pointed at another session.
            CurrentStreamingIdForUI = null;
        }
    }
}
