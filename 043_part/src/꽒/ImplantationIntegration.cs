using System.Threading;
using ConexoesDBODBC.Sybase;

namespace 꽒
{
    /// <summary>
    /// The implantation-integration worker IntegrationWorkerManager starts in data-center mode
    /// (thread on 꽀, with the environment manager as argument); written from that caller, in the
    /// form of the other orchestrators (cancellation, optional connection, loop switch). Its work
    /// and the four further collaborators it takes are not in the checkout: 꽀 ends at once.
    /// </summary>
    public class ImplantationIntegration
    {
        private readonly CancellationTokenSource cancelamento;
        private readonly MultiConexaoSybase conexao;
        private readonly bool loopInfinito;

        public ImplantationIntegration(CancellationTokenSource cancelamento, MultiConexaoSybase conexao, bool loopInfinito, object a1, object a2, object a3, object a4)
        {
            this.cancelamento = cancelamento;
            this.conexao = conexao;
            this.loopInfinito = loopInfinito;
        }

        public void 꽀(object estado)
        {
        }
    }
}
