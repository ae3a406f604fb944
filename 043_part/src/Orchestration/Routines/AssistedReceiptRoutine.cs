using System;
using atendimento.Enums;
using OrchestrationCore;

namespace Routines
{
    /// <summary>
    /// The routine WebSocketOrchestrator runs after the assisted-receipt processor when the job is
    /// not cancelled; it is not part of the checkout, and Process says so plainly.
    /// </summary>
    public class AssistedReceiptRoutine
    {
        public GeneralReturns Process(ExecutionParameters parameters, Func<bool> isCancelled)
        {
            throw new NotSupportedException("A rotina " + this.GetType().Name + " não faz parte do projeto.");
        }
    }
}
