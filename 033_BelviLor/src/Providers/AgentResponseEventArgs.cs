/*
 * Carries one agent response event: its identifiers, content, citations, token usage, error
 * details and streaming or progress markers.
 */
using Newtonsoft.Json.Linq;
using System;

namespace BelviLor.Providers
{
    public class AgentResponseEventArgs : EventArgs
    {
        public string EventName { get; set; }
        public string RequestId { get; set; }
        public string SessionId { get; set; }
        public string Status { get; set; }
        public string Content { get; set; }
        public JArray Citations { get; set; }
        public string MessageId { get; set; }
        /// <summary>
        /// Null means the count was not supplied, as distinct from 0.
        /// </summary>
        public int? InputTokens { get; set; }
        public int? OutputTokens { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Retryable { get; set; }
        public int? ChunkIndex { get; set; }
        /// <summary>
        /// Defaults to true, so an instance that never sets it is treated as the final part.
        /// </summary>
        public bool IsFinal { get; set; } = true;

        public bool IsThinking { get; set; }

        public string Step { get; set; }

        public string Label { get; set; }

        public string ActionGroupName { get; set; }
    }
}
