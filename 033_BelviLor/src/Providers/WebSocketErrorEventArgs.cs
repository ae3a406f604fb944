/*
 * Carries a socket error's code, message and related session.
 */
using System;

namespace BelviLor.Providers
{
    public class WebSocketErrorEventArgs : EventArgs
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string SessionId { get; set; }
    }
}
