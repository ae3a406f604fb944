using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// Parâmetros de execução da integração
    /// </summary>
    public class ParametrosIntegracao
    {
        /// <summary>
        /// Execution group recorded in the log for the run.
        /// </summary>
        public ExecutionGroup GrupoExecucao { get; set; }
        /// <summary>
        /// Transfer table recorded in the log for the run.
        /// </summary>
        public TransferTables TabelaTransferencia { get; set; }
    }
}
