namespace DominioESocialService
{
    using System.Threading;
    using ConexoesDBODBC.Sybase;
    using DominioESocialService.DTO;

    /// <summary>
    /// A routine of the eSocial service, written from its implementers (Metodos/ESocial): its name,
    /// path, endpoints and identifier, its run on the content the orchestrator hands it (its hash),
    /// the parameters it sends for the next run, whether it works over the socket itself, and that
    /// run. It has the members of the service's WebSocket handler 꼨.IManipuladorMensagensWebSocket under readable names;
    /// the program that would hand these routines their channel is not in the checkout.
    /// </summary>
    public interface IRotinaAutomatica
    {
        string ObterNome();

        string ObterCaminho();

        string ObterEndpoint();

        string ObterEndpointRetorno();

        void Execute(string hash, MultiConexaoSybase conexao, out bool erroConexao);

        string ObterIdentificador();

        string GerarParametros(DadosRotina dados, MultiConexaoSybase conexao);

        bool TokenValido();

        void Execute(MultiConexaoSybase conexao, System.Net.WebSockets.Managed.ClientWebSocket webSocket, CancellationToken cancellationToken);
    }
}
