/*
 * Holds one chat message as plain settable properties, with no validation or defaults.
 */
using System;

namespace BelviLor.Core.Models
{
    public class ChatMessage
    {
        public string Id { get; set; }
        public string Content { get; set; }
        public string Sender { get; set; }
        public DateTime Timestamp { get; set; }
        
        // Custo em USD
        public double? Cost { get; set; }
        
        // Tokens
        public int? InputTokenCount { get; set; }
        /// <summary>
        /// Nullable like the input count, so null means no count was set.
        /// </summary>
        public int? OutputTokenCount { get; set; }
    }
}
