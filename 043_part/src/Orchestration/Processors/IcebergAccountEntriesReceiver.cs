using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The ContasFinanceirasIceberg group's receipt and processing of account entries, which
    /// WebSocketOrchestrator builds without a connection of its own; neither is part of the checkout
    /// (see GroupProcessor).
    /// </summary>
    public class IcebergAccountEntriesReceiver : GroupProcessor
    {
        public IcebergAccountEntriesReceiver(MultiConexaoSybase connection)
        {
        }

        public GeneralReturns Receive(ExecutionParameters parameters)
        {
            return this.Process(parameters);
        }
    }
}
