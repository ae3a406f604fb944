using atendimento.Enums;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The OnvioBoxe group's processing: the Boxe and manifest activations the socket queued (꼨.ManifestStepService).
    /// </summary>
    public class BoxeFileProcessor : GroupProcessor
    {
        public override GeneralReturns Process(ExecutionParameters parameters)
        {
            return new 꼨.ManifestStepService().ProcessPendingActivations(Connection(parameters));
        }
    }
}
