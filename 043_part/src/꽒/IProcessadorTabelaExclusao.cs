using System.Threading;

namespace 꽒
{
    /// <summary>
    /// A processor of one table of a company deletion, as RoteadorExclusaoTabelas picks it by the table's key
    /// (꽇.ExclusaoTabelaBase and its implementations).
    /// </summary>
    public interface IProcessadorTabelaExclusao
    {
        void 꽀(HistoricoExclusaoEmpresa exclusao, NomeTabela tabela, CancellationToken cancelamento);
    }
}
