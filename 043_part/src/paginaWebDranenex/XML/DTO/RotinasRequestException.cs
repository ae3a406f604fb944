using System;
using System.Net;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// A checker's request the service answered with an error status (ReceivedDataHelper). Written
    /// from its callers.
    /// </summary>
    public class RotinasRequestException : Exception
    {
        private readonly HttpStatusCode statusCode;

        public RotinasRequestException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            this.statusCode = statusCode;
        }

        public HttpStatusCode getStatusCode()
        {
            return this.statusCode;
        }
    }
}
