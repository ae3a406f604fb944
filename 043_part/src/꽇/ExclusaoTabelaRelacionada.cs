using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Threading;

namespace 꽇
{
    /// <summary>
    /// Exclusão genérica de uma tabela relacionada, repetindo o comando enquanto houver linhas afetadas.
    /// </summary>
    public class ExclusaoTabelaRelacionada : ExclusaoTabelaBase
    {
        /// <summary>Inicializa a instância com a conexão ODBC fornecida.</summary>
        public ExclusaoTabelaRelacionada(MultiConexaoSybase @as)
            : base(@as)
        {
        }

        /// <summary>
        /// Ponto de entrada para exclusão de uma tabela relacionada.
        /// Se <paramref name="ci"/> já estiver cancelado, retorna imediatamente sem efeito.
        /// </summary>
        /// <param name="as">Estado de execução do lote.</param>
        /// <param name="by">Chave da tabela a excluir.</param>
        /// <param name="ci">Token de cancelamento.</param>
        public override void 꽀(꽒.HistoricoExclusaoEmpresa @as, 꽒.NomeTabela by, CancellationToken ci)
        {
            if (ci.IsCancellationRequested)
                return;
            // The table key becomes both the table name and a placeholder in the generic DELETE
            // template.
            var odbcManager = new ODBCManager
            {
                TableName = by.Nome,
                CommandModel = string.Format(a.gv.꾇꼵(), 꾂꼴, by.Nome),
            };
            odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
            // Failures other than driver error -17002 reach the caller.
            꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, ci);
        }
    }
}
