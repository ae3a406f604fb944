using System;

namespace 꽫
{
    /// <summary>
    /// Thrown when a GarveLia call is refused because the idle wait GarveLiaIdleControl imposes is
    /// still running; the message tells until when.
    /// </summary>
    public class GarveLiaIdleException : Exception
    {
        public GarveLiaIdleException(string message) : base(message)
        {
        }
    }
}
