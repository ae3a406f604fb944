using System;

namespace atendimento.Solbenor.Exceptions
{
    /// <summary>
    /// Exceção do sistema Solbenor
    /// </summary>
    public class SolbenorException : Exception
    {
        /// <summary>
        /// Its message is shown to the user as given, so it should be readable text.
        /// </summary>
        public SolbenorException(String message) : base(message) { }
    }
}
