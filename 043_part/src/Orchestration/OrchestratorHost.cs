using System.Collections.Generic;
using atendimento.Enums;
using OrchestrationCore;

namespace Orchestration
{
    /// <summary>
    /// Base of the hosts that run orchestrators (Hosting.WebSocketOrchestratorHost), written from
    /// them and from the workers IntegrationWorkerManager starts for the orchestrated groups
    /// (꽋.GrupoExecucaoWebSocketThreadUnica, 꽋.GrupoExecucaoWebSocket): a host is one of the service's integration workers (꽇.ThreadAcaoOnvioServico), with its cycle,
    /// group status and sleep; where the worker would send or receive its group's actions, the host
    /// sets the execution's settings for its thread (its job's group, destination and control, its
    /// connection and log) and runs each registered orchestrator for the job's destination. The
    /// result of the pass is the last orchestrator's that did not succeed, else Success.
    /// </summary>
    public class OrchestratorHost : 꽇.ThreadAcaoOnvioServico
    {
        private readonly List<Contracts.IOrchestrator> orchestrators = new List<Contracts.IOrchestrator>();

        protected void Register(Contracts.IOrchestrator orchestrator)
        {
            this.orchestrators.Add(orchestrator);
        }

        protected override GeneralReturns ExecutarLinhasAcoes()
        {
            return this.Run();
        }

        protected override GeneralReturns ExecutarAcoesRecebimento()
        {
            return this.Run();
        }

        private GeneralReturns Run()
        {
            ExecutionParameters parameters = new ExecutionParameters(this.Argumento.GrupoExecucao(), this.Argumento.TipoDestino(), this.Conexao);
            ExecutionSettings.SetCurrent(new ExecutionSettings(parameters, new ExecutionControl(this.Argumento), new Log(this.LogGeral), null));
            GeneralReturns result = GeneralReturns.Success;
            foreach (Contracts.IOrchestrator orchestrator in this.orchestrators)
            {
                GeneralReturns returned = orchestrator.Execute(this.Argumento.TipoDestino());
                if (returned != GeneralReturns.Success)
                {
                    result = returned;
                }
            }
            return result;
        }
    }
}
