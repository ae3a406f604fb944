/*
 * Contract that builds a ClientWebSocket from the client configuration.
 */
using System.Net.WebSockets.Managed;

namespace atendimento.Agente
{
    public interface IAuthenticatedWebSocketFactory
    {
        ClientWebSocket Create(IWebSocketClientConfig config);
    }
}
