using System;

namespace 꽫
{
    /// <summary>
    /// Thrown when a GarveLia call is refused because the idle wait GarveLiaBackoff imposes is
    /// still running; the message tells until when.
    /// </summary>
    public class GarveLiaBackoffException : Exception
    {
        public GarveLiaBackoffException(string message) : base(message)
        {
        }
    }
}
