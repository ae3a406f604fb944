/*
 * Reports whether a socket is connected, with its identifier.
 */
using System;

namespace BelviLor.Providers
{
    public class WebSocketConnectionEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        public string SocketId { get; set; }
    }
}
