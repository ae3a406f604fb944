using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using OrchestrationCore;

namespace Processors
{
    /// <summary>
    /// The ContasFinanceirasIceberg group's receipt of financial accounts, which WebSocketOrchestrator
    /// builds without a connection of its own (the execution's is used): the Iceberg financial-account
    /// handler (TorreTro.ContaFinanceiraIcebergHandler) works through the notifications its socket
    /// service queued, then releases the ones that waited long enough for the next pass.
    /// </summary>
    public class IcebergFinancialAccountsProcessor : GroupProcessor
    {
        public IcebergFinancialAccountsProcessor(MultiConexaoSybase connection)
        {
        }

        public GeneralReturns Receive(ExecutionParameters parameters)
        {
            return this.Process(parameters);
        }

        public override GeneralReturns Process(ExecutionParameters parameters)
        {
            MultiConexaoSybase conexao = Connection(parameters);
            TorreTro.ContaFinanceiraIcebergHandler handler = new TorreTro.ContaFinanceiraIcebergHandler(conexao);
            GeneralReturns resultado = handler.ProcessNotification(conexao);
            handler.ReprocessWaitingNotifications(conexao);
            return resultado;
        }
    }
}
