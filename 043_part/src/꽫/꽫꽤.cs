using System;

namespace 꽫
{
    /// <summary>
    /// Thrown when a GarveLia call is refused because the idle wait GarveLiaIdleControl imposes is
    /// still running; the message tells until when.
    /// </summary>
    public class 꽫꽤 : Exception
    {
        public 꽫꽤(string message) : base(message)
        {
        }
    }
}
