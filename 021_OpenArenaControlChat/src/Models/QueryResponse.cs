using System;

namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Resultado de uma pergunta: a resposta ou o erro.
    /// </summary>
    public class QueryResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        public string ResponseId { get; set; }
        public DateTime Timestamp { get; set; }
        public ResponseMetadata Metadata { get; set; }
    }

    public class ResponseMetadata
    {
        public long ResponseTime { get; set; }
        public int TokensUsed { get; set; }
        public string Model { get; set; }
    }
}
