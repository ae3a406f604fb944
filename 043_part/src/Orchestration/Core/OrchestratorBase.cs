using atendimento.Enums;

namespace OrchestrationCore
{
    /// <summary>
    /// Base of the orchestrators a host runs (WebSocketOrchestrator), written from them: Initialize
    /// takes the current execution's settings (ExecutionSettings.Current, which the host sets for
    /// the worker's thread) as the parameters handed to the processors, the channel connection, the
    /// job's control and the group's log.
    /// </summary>
    public abstract class OrchestratorBase : Contracts.IOrchestrator
    {
        protected ExecutionParameters Parameters { get; private set; }

        protected object Connection { get; private set; }

        protected ExecutionControl ExecutionControl { get; private set; }

        protected Log Log { get; private set; }

        public abstract GeneralReturns Execute(DestinationType destination);

        void Contracts.IOrchestrator.Initialize()
        {
            ExecutionSettings settings = ExecutionSettings.Current();
            this.Parameters = settings.GetParameters();
            this.Connection = settings.GetConnection();
            this.ExecutionControl = settings.GetExecutionControl();
            this.Log = settings.GetLog();
        }
    }
}
