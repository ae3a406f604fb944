/*
 * Exception raised when sending data gets a server error, as in PostJsonData. With the
 * message-only constructor, resultStatusCode keeps the enum default of 0.
 */
using System;
using System.Net;

namespace atendimento.Solbenor
{
    public class SolbenorSendDataException : SystemException
    {
        public HttpStatusCode resultStatusCode { get; private set; }

        public SolbenorSendDataException(string message) : base(message)
        { }

        public SolbenorSendDataException(string message
                                    , HttpStatusCode resultStatusCode) : base(message)
        {
            this.resultStatusCode = resultStatusCode;
        }
    }
}
