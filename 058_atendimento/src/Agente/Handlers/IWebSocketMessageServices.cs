/*
 * Contract for a WebSocket message service: string builders for each protocol message, a
 * connection check, a receive loop over a ClientWebSocket, and per-message processing against a
 * Sybase connection.
 */
using ConexoesDBODBC.Sybase;
using System.Net.WebSockets.Managed;
using System.Threading;

namespace atendimento.Agente.Handlers
{
    public interface IWebSocketMessageServices
    {
        /// <summary>
        /// Every implementation must assign reiniciar before returning, since C# requires out
        /// parameters to be set on every path.
        /// </summary>
        void ProcessMessage(string mensagem, MultiConexaoSybase conexao, out bool reiniciar);
        string GetConnectMessage();
        string GetPingMessage();
        string GetPongMessage();
        string GetAckMessage();
        string GetDisconnectMessage();
        string GetAuthenticationMessage(IWebSocketClientConfig config, MultiConexaoSybase conexao);
        bool IsConnected();
        void ReceiveMessages(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancellationToken);
    }
}
