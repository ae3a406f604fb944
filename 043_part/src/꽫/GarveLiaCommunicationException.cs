/*
 * Thrown by ValidateCommunication when a WebException carries no 5xx status.
 */
using System;

namespace 꽫
{
    public class GarveLiaCommunicationException : Exception
    {
        public GarveLiaCommunicationException(string message) : base(message)
        {
        }
    }
}
