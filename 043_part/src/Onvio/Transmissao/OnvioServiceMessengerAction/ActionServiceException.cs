/*
 * Exception type that carries only a message, which it hands to the base Exception.
 */
using System;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    public class ActionServiceException : Exception
    {
        public ActionServiceException(string message) : base(message)
        {
        }
    }
}
