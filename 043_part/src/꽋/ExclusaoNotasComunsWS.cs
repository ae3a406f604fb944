using 꽒;
using ConexoesDBODBC.Util;
using System.Threading;

namespace 꽋
{
    /// <summary>
    /// Variante de <see cref="꽇.ExclusaoTabelaRelacionada"/> que, para uma tabela específica,
    /// exclui antes os registros dependentes.
    /// </summary>
    public class ExclusaoNotasComunsWS : 꽇.ExclusaoTabelaRelacionada
    {
        /// <summary>Inicializa a instância com a conexão ODBC fornecida.</summary>
        public ExclusaoNotasComunsWS(ConexoesDBODBC.Sybase.MultiConexaoSybase @as)
			: base(@as)
		{
		}

        /// <summary>
        /// Ponto de entrada; trata a tabela específica ou repassa à classe base conforme
        /// a chave recebida em <paramref name="by"/>.
        /// </summary>
        /// <param name="as">Estado de execução do lote.</param>
        /// <param name="by">Chave da tabela a excluir.</param>
        /// <param name="ci">Token de cancelamento.</param>
        public override void 꽀(HistoricoExclusaoEmpresa @as, NomeTabela by, CancellationToken ci)
		{
			if (ci.IsCancellationRequested)
				return;
			// For this one table, its dependent rows must be deleted first, before the generic
			// delete runs on it.
			if (by.Nome == a.gv.꾈꾐())
			{
				ExcluirComDependentes(@as, ci);
				return;
			}
			base.꽀(@as, by, ci);
		}

		private void ExcluirComDependentes(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			// The dependent rows go first so that the later delete does not fail on the rows that
			// reference them.
			ExcluirDependentes(@as, by);
			base.꽀(@as, (NomeTabela)a.gv.꾈꾐(), by);
		}

		/// <summary>Executa o DELETE dos registros dependentes, repetindo enquanto houver linhas afetadas.</summary>
		private void ExcluirDependentes(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var cmd = new ODBCManager
			{
				TableName = a.gv.꾈꾐(),
				CommandModel = string.Format(a.gv.꾕꼪(), 꾂꼴),
			};
			// Rows are filtered by the batch identifier taken from the execution state.
			cmd.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, cmd, by);
		}
	}
}
