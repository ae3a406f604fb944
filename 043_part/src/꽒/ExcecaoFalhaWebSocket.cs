using System;

namespace 꽒
{
    /// <summary>
    /// Failure of a WebSocket channel that GerenciadorWebSocket answers by waiting and reconnecting. Written from its callers.
    /// </summary>
    public class ExcecaoFalhaWebSocket : Exception
    {
    }
}
