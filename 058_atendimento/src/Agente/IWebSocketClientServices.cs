/*
 * Contract that loads the WebSocket client configuration from a Sybase connection and supplies the
 * server URL.
 */
using ConexoesDBODBC.Sybase;

namespace atendimento.Agente
{
    public interface IWebSocketClientServices
    {
        IWebSocketClientConfig GetConfig(MultiConexaoSybase conexao);
        string GetServerUrl();
    }
}
