/*
 * Exception type carrying a message and inner exception for registration failures.
 */
using System;

namespace BelviLor.UI
{
    [Serializable]
    public class ComRegistrationException : Exception
    {
        public ComRegistrationException() { }
        public ComRegistrationException(string message, Exception inner) : base(message, inner) { }
    }
}
