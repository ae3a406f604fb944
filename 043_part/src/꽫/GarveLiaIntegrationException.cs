/*
 * Message-only exception; it adds nothing beyond the base Exception.
 */
using System;

namespace 꽫
{
    public class GarveLiaIntegrationException : Exception
    {
        public GarveLiaIntegrationException(string message) : base(message)
        {
        }
    }
}
