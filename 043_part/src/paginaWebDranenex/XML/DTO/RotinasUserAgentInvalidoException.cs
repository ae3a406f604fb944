using System;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// A checker's request that cannot go because it has no user agent (ReceivedDataHelper). Written
    /// from its callers.
    /// </summary>
    public class RotinasUserAgentInvalidoException : Exception
    {
        public RotinasUserAgentInvalidoException(string message)
            : base(message)
        {
        }
    }
}
