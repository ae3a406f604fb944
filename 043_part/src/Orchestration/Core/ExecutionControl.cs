using System.Threading;

namespace OrchestrationCore
{
    /// <summary>
    /// The control of the job an orchestrator runs for (WebSocketOrchestrator.IsCancelled): the
    /// service's job 꽀.ControleDestino, stopped when the manager stops it (its stop flag) or through its
    /// cancellation source.
    /// </summary>
    public class ExecutionControl
    {
        private readonly 꽀.ControleDestino job;

        public ExecutionControl(꽀.ControleDestino job)
        {
            this.job = job;
        }

        public bool IsStopped()
        {
            return this.job.Parado();
        }

        public CancellationTokenSource GetCancellationSource()
        {
            return this.job.Cancelamento();
        }
    }
}
