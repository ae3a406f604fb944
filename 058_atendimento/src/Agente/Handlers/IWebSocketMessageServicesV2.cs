/*
 * Contract with a single Process call taking the client configuration and a Sybase connection.
 */
using ConexoesDBODBC.Sybase;

namespace atendimento.Agente.Handlers
{
    public interface IWebSocketMessageServicesV2
    {
        void Process(IWebSocketClientConfig config, MultiConexaoSybase conexao);
    }
}
