/*
 * Thrown by ValidateConnection when a WebException carries no 5xx status.
 */
using System;

namespace 꽫
{
    public class GarveLiaConnectionException : Exception
    {
        public GarveLiaConnectionException(string message) : base(message)
        {
        }
    }
}
