using System.Threading;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// A handler of the WebSocket messages that GerenciadorWebSocket and the router RoteadorMensagensWebSocket hand on,
    /// written from its implementers (FinancialTransactionService, DocumentoSincronizador, ...) and
    /// callers: the queue names it answers for, the handling of a received content, the status it
    /// answers with, whether it runs over the socket itself, and that run.
    /// </summary>
    public interface IManipuladorMensagensWebSocket
    {
        string 꽀();

        string 꽫();

        string 꼻();

        string 꼨();

        string 꽒();

        void 꽀(string conteudo, MultiConexaoSybase conexao, out bool processado);

        string 꽀(꽒.IConfiguracaoWebSocket contexto, MultiConexaoSybase conexao);

        bool 꾈();

        void 꽀(MultiConexaoSybase conexao, System.Net.WebSockets.Managed.ClientWebSocket cliente, CancellationToken cancelamento);
    }
}
