using System;

namespace 꽒
{
    /// <summary>
    /// Refusal of a WebSocket channel by its connection check (a blocked or unregistered destination); GerenciadorWebSocket stops the channel on it. Written from its callers.
    /// </summary>
    public class ExcecaoConexaoRecusada : Exception
    {
        public ExcecaoConexaoRecusada(string mensagem) : base(mensagem) { }
    }
}
