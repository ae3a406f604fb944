using System;

namespace 꼨
{
    /// <summary>
    /// Exception that carries only a message.
    /// </summary>
    public class 꼨꽅 : Exception
    {
        public 꼨꽅(string message) : base(message)
        {
        }
    }
}
