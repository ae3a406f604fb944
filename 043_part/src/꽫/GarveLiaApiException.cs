/*
 * Exception that can carry the HTTP status code of a failed GarveLia call. GarveLiaHttp.Post
 * throws it on a 500 response through the message-only constructor, which leaves HttpProtocol at
 * zero.
 */
using System;
using System.Net;

namespace 꽫
{
    public class GarveLiaApiException : SystemException
    {
        #region Proprities

        /// <summary>
        /// Busca o HttpProtocol.
        /// </summary>
        public HttpStatusCode HttpProtocol { get; private set; }
        #endregion

        #region Constructors
        public GarveLiaApiException(string message) : base(message)
        {
        }

        public GarveLiaApiException(string message, HttpStatusCode httpProtocol) : base(message)
        {
            this.HttpProtocol = httpProtocol;
        }
        #endregion
    }
}
