using System;
using atendimento.Enums;
using Communication;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The ApuracaoAssistidaRecebimento group's processor, which WebSocketOrchestrator runs with the
    /// execution's socket and its cancellation check; its processing is not part of the checkout
    /// (see GroupProcessor).
    /// </summary>
    public class AssistedReceiptProcessor : GroupProcessor
    {
        public GeneralReturns Process(ExecutionParameters parameters, WebSocketClient client, Func<bool> isCancelled)
        {
            return this.Process(parameters);
        }
    }
}
