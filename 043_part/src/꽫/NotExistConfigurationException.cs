using System;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): the integration server's configuration is missing,
    /// inactive or without a user access.
    /// </summary>
    public class NotExistConfigurationException : Exception
    {
        public NotExistConfigurationException(string message) : base(message)
        {
        }
    }
}
