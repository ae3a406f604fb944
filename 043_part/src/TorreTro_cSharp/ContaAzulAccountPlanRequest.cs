using ConexoesDBODBC.Sybase;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests
{
    /// <summary>
    /// A chart-of-accounts event received from the socket (ContaAzulAccountPlanService): stored by
    /// the service's 꼨.AccountPlanMessageProcessor, whose pending messages the PlanoContasContaAzul
    /// group processes later.
    /// </summary>
    public class ContaAzulAccountPlanRequest : 꼨.AccountPlanMessageProcessor
    {
        public void ClienteRecebendoEventoEnviar(string json, MultiConexaoSybase conexao)
        {
            this.SaveMessage(json, conexao);
        }
    }
}
