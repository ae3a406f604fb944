using System;

namespace 꼨
{
    /// <summary>
    /// Exception that carries only a message.
    /// </summary>
    public class 꼨꽧 : Exception
    {
        public 꼨꽧(string message) : base(message)
        {
        }
    }
}
