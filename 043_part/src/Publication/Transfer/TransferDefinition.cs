using atendimento;
using atendimento.Enums;

namespace Transfer
{
    /// <summary>
    /// A transfer table as the queue processor reads it (OnvioPublicationProcessor): the worker's
    /// loaded table 꽀.DadosTabelaServico (group, code, name, key column, order, return body, log) with the rules its
    /// records are sent under.
    /// </summary>
    public class TransferDefinition
    {
        private readonly global::꽀.DadosTabelaServico table;

        public TransferDefinition(global::꽀.DadosTabelaServico table, global::꽀.ControleDestino job)
        {
            this.table = table;
            this.Rules = new TransferRules(table, job);
        }

        public TransferRules Rules { get; private set; }

        public global::꽀.DadosTabelaServico Table()
        {
            return this.table;
        }

        public ExecutionGroup Group()
        {
            return this.table.Grupo();
        }

        public TransferTables TableId()
        {
            return this.table.Tabela();
        }

        public string TableName()
        {
            return this.table.NomeTabela();
        }

        /// <summary>The table's key column; empty when it has none.</summary>
        public string KeyColumn()
        {
            global::꽀.DadosColunaServico column = this.table.Colunas.Find(x => x.ibColunaChave);
            return column != null ? column.nomeColuna : string.Empty;
        }

        /// <summary>The table's order among the group's tables, which a queued row takes as its priority.</summary>
        public int Priority()
        {
            return this.table.Ordem();
        }

        public ReturnBodyType ReturnBody()
        {
            return this.table.TipoRetorno();
        }

        /// <summary>Writes an error of the table's records to its log.</summary>
        public void AddError(string message)
        {
            this.table.Log.GravarLog(message, GravaLog.TIPO_LOG, 0L, SolutionCodes.None);
        }

        /// <summary>Writes a message to the table's log.</summary>
        public void Log(string message)
        {
            this.table.GravarLog(message);
        }
    }
}
