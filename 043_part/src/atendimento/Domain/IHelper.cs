using atendimento.Enums;

namespace atendimento.Domain
{
    /// <summary>
    /// What an action (TorreTro.Acoes.AcaoBase) and its services ask of the worker that runs them:
    /// to mark the transfer table the action works on, and to write the group's log.
    /// </summary>
    public interface IHelper
    {
        void MarcarTransferencia(TransferTables tabela);

        void RegistrarLog(string mensagem, long tipo, long codigo, SolutionCodes solucao);
    }
}
