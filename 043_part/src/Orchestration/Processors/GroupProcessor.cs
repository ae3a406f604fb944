using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// Base of the processors WebSocketOrchestrator runs per execution group, written from it: each
    /// processes its group's pending work over the worker's connection. Where the service holds
    /// that work (the Boxe activations, the chart-of-accounts messages, the benefits, the loan
    /// payloads), the processor hands on to it; the processors of the other groups are not part of
    /// the checkout, and Process says so plainly (the orchestrator logs it under the group's error).
    /// </summary>
    public abstract class GroupProcessor
    {
        public virtual GeneralReturns Process(ExecutionParameters parameters)
        {
            throw new NotSupportedException("O processador " + this.GetType().Name + " não faz parte do projeto.");
        }

        protected static MultiConexaoSybase Connection(ExecutionParameters parameters)
        {
            return parameters.GetConnection();
        }
    }
}
