using System;

namespace 꽫
{
    /// <summary>
    /// Thrown when a GarveLia call is refused because the idle wait GarveLiaBackoff imposes is
    /// still running; the message tells until when.
    /// </summary>
    public class 꽫꼫 : Exception
    {
        public 꽫꼫(string message) : base(message)
        {
        }
    }
}
