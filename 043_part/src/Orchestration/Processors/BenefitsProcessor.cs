using atendimento.Enums;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The DominioBeneficios group's processing: the benefits the socket stored, whose documents are fetched and filed (꼨.BenefitManifestProcessor).
    /// </summary>
    public class BenefitsProcessor : GroupProcessor
    {
        public override GeneralReturns Process(ExecutionParameters parameters)
        {
            return new 꼨.BenefitManifestProcessor().ProcessPendingBenefits(Connection(parameters));
        }
    }
}
