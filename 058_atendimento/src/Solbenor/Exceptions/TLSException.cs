using System;

namespace atendimento.Solbenor.Exceptions
{
    /// <summary>
    /// Exceção de TLS
    /// </summary>
    public class TLSException : Exception
    {
        /// <summary>
        /// Only declared here. Its message is passed through unchanged.
        /// </summary>
        public TLSException(String message) : base(message) { }
    }
}
