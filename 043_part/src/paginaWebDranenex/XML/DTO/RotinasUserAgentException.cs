using System.Net;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// A checker's request refused for its user agent's authorization (401 or 403; EmailChecker
    /// records the time of a 401 and discards any other). Written from its callers.
    /// </summary>
    public class RotinasUserAgentException : RotinasRequestException
    {
        public RotinasUserAgentException(HttpStatusCode statusCode, string message)
            : base(statusCode, message)
        {
        }
    }
}
