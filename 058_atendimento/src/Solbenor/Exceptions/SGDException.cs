using System;

namespace atendimento.Solbenor.Exceptions
{
    /// <summary>
    /// Exceção do sistema SGD
    /// </summary>
    public class SGDException : Exception
    {
        /// <summary>
        /// Thrown for SGD connection failures. The message is passed through as given.
        /// </summary>
        public SGDException(String message) : base(message) { }
    }
}
