using atendimento.Enums;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The PlanoContasContaAzul group's processing: the chart-of-accounts messages the socket stored (꼨.AccountPlanMessageProcessor).
    /// </summary>
    public class ContaAzulChartOfAccountsProcessor : GroupProcessor
    {
        public override GeneralReturns Process(ExecutionParameters parameters)
        {
            return new 꼨.AccountPlanMessageProcessor().ProcessPendingMessages(Connection(parameters));
        }
    }
}
