using atendimento.Enums;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The LoanInformationBanking group's processing (the payroll-loan entries the bank's system provides): the service's loan payload queues, contracts, receipts and reversals in that order (꼨.ContractPayloadQueue, ReceiptPayloadQueue, ReversalPayloadQueue; each logs its own failure and answers Success).
    /// </summary>
    public class LoanInformationProcessor : GroupProcessor
    {
        public override GeneralReturns Process(ExecutionParameters parameters)
        {
            new 꼨.ContractPayloadQueue().ProcessPendingPayloads(Connection(parameters));
            new 꼨.ReceiptPayloadQueue().ProcessPendingPayloads(Connection(parameters));
            return new 꼨.ReversalPayloadQueue().ProcessPendingPayloads(Connection(parameters));
        }
    }
}
