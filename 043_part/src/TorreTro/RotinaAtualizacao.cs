using atendimento.Enums;

namespace TorreTro
{
    /// <summary>
    /// The routine a DadosAtualizacao belongs to: its code, the query that selects its rows, and
    /// the execution group and transfer table it runs under.
    /// </summary>
    public class RotinaAtualizacao
    {
        private readonly long codigo;
        private readonly string consulta;
        private readonly ExecutionGroup grupoExecucao;
        private readonly TransferTables tabelaTransferencia;

        public RotinaAtualizacao(long codigo, string consulta, ExecutionGroup grupoExecucao, TransferTables tabelaTransferencia)
        {
            this.codigo = codigo;
            this.consulta = consulta ?? string.Empty;
            this.grupoExecucao = grupoExecucao;
            this.tabelaTransferencia = tabelaTransferencia;
        }

        public long ObterCodigo() { return this.codigo; }

        public string ObterConsulta() { return this.consulta; }

        public ExecutionGroup ObterGrupoExecucao() { return this.grupoExecucao; }

        public TransferTables ObterTabelaTransferencia() { return this.tabelaTransferencia; }
    }
}
