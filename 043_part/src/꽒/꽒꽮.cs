using System;

namespace 꽒
{
    /// <summary>
    /// Refusal of a WebSocket channel by its connection check (a blocked or unregistered destination); GerenciadorWebSocket stops the channel on it. Written from its callers.
    /// </summary>
    public class 꽒꽮 : Exception
    {
        public 꽒꽮(string mensagem) : base(mensagem) { }
    }
}
