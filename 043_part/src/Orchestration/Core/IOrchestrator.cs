using atendimento.Enums;

namespace Contracts
{
    /// <summary>
    /// An orchestrator a host runs (OrchestrationCore.OrchestratorBase, WebSocketOrchestrator):
    /// it takes its execution's settings, then runs for the job's destination.
    /// </summary>
    public interface IOrchestrator
    {
        void Initialize();

        GeneralReturns Execute(DestinationType destination);
    }
}
