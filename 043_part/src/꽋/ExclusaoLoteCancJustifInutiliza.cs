/*
 * Deletes one company's rows from the cancellation, justification and inutilization tables. Each
 * requested table name goes either to a dedicated delete or to the inherited generic delete. Every
 * dedicated delete builds an ODBCManager from a template formatted with the inherited 꾂꼴 and binds
 * the company code. It then hands the command to ExecutarComRetentativa on the shared 꾂꽗
 * connection, which reruns it until no rows are affected. One table name triggers a fixed cascade
 * that also covers the table the router skips.
 */
using 꽒;
using ConexoesDBODBC.Util;
using System.Threading;

namespace 꽋
{
    /// <summary>
    /// Extensão de <see cref="꽇.ExclusaoTabelaRelacionada"/> que cuida da exclusão das tabelas complementares específicas de
    /// cancelamento, inutilização e justificativa por lote.
    /// </summary>
    public class ExclusaoLoteCancJustifInutiliza : 꽇.ExclusaoTabelaRelacionada
    {
        /// <summary>Inicializa a instância com a conexão ODBC fornecida.</summary>
        public ExclusaoLoteCancJustifInutiliza(ConexoesDBODBC.Sybase.MultiConexaoSybase @as)
			: base(@as)
		{
		}

        /// <summary>
        /// Roteia o pedido de exclusão para o método específico de acordo com o nome da tabela,
        /// ignora a tabela já tratada na exclusão em cascata e usa a exclusão genérica nas demais.
        /// </summary>
        /// <param name="as">Estado de execução do lote.</param>
        /// <param name="by">Chave da tabela a excluir.</param>
        /// <param name="ci">Token de cancelamento.</param>
        public override void 꽀(HistoricoExclusaoEmpresa @as, NomeTabela by, CancellationToken ci)
		{
			if (ci.IsCancellationRequested)
				return;
			var tabela = by.Nome;
			// The 꽢꾈 table is deleted inside ExcluirEmCascata, so a direct request for it returns
			// without running anything.
			if (tabela == a.gv.꽢꾈())
				return;
			if (tabela == a.gv.꽢꽒())
				ExcluirEmCascata(@as, ci);
			else if (tabela == a.gv.꾔꽈())
				ExcluirCabecalhoInutilizacao(@as, ci);
			else if (tabela == a.gv.꽢꽋())
				ExcluirDocumentoGed(@as, ci);
			else if (tabela == a.gv.꽢꽷())
				ExcluirItensInutilizacao(@as, ci);
			else
				base.꽀(@as, by, ci);
		}

		/// <summary>
		/// Steps run strictly in order, and each repeats until it affects no rows before the next
		/// starts. The generic steps call base.꽀, not this override, so the router and its skip of
		/// 꽢꾈 are bypassed and no recursion occurs.
		/// </summary>
		private void ExcluirEmCascata(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			// No token check comes before this step. If cancellation is already requested,
			// ExecutarComRetentativa still runs the command once and then throws
			// OperationCanceledException, which ends the whole cascade.
			ExcluirCabecalhoGerado(@as, by);
			ExcluirVinculoCabecalhoGerado(@as, by);
			base.꽀(@as, (NomeTabela)a.gv.꽢꽒(), by);
			base.꽀(@as, (NomeTabela)a.gv.꾕꽓(), by);
			base.꽀(@as, (NomeTabela)a.gv.꽢꾈(), by);
			ExcluirItensJustificativa(@as, by);
			ExcluirCabecalhoJustificativa(@as, by);
			ExcluirDocumentoGerado(@as, by);
		}

		/// <summary>
		/// Targets 꽢꽒 with its own template. ExcluirVinculoCabecalhoGerado does the same with
		/// another template, and both run before the generic delete of 꽢꽒.
		/// </summary>
		private void ExcluirCabecalhoGerado(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꽢꽒(),
				CommandModel = string.Format(a.gv.꾕꽨(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			// Any ODBC error other than native code -17002 is rethrown and stops the cascade, and
			// the steps before it have already run.
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirVinculoCabecalhoGerado(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꽢꽒(),
				CommandModel = string.Format(a.gv.꾕꽅(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirCabecalhoInutilizacao(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꾔꽈(),
				CommandModel = string.Format(a.gv.꾕꽧(), 꾂꼴),
			};
			// The company code is bound twice, under two argument names. ExcluirDocumentoGed and
			// ExcluirItensInutilizacao do the same with a different second name.
			odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			odbcManager.AddArgumentsValue(a.gv.꾕꾁(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirDocumentoGed(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꽢꽋(),
				CommandModel = string.Format(a.gv.꾕꼭(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			odbcManager.AddArgumentsValue(a.gv.꽗꽣(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirItensInutilizacao(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꽢꽷(),
				CommandModel = string.Format(a.gv.꾕꼛(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꽷(), @as.CodigoEmpresa);
			odbcManager.AddArgumentsValue(a.gv.꽗꽣(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirItensJustificativa(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꾕꼸(),
				CommandModel = string.Format(a.gv.꾕꾆(), 꾂꼴),
			};
			// Unlike the deletes above, the justification and generated-document deletes bind the
			// company code under 꾊꽹 instead of 꽷.
			odbcManager.AddArgumentsValue(a.gv.꾊꽹(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirCabecalhoJustificativa(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꾕꽁(),
				CommandModel = string.Format(a.gv.꾕꽳(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꾊꽹(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}

		private void ExcluirDocumentoGerado(HistoricoExclusaoEmpresa @as, CancellationToken by)
		{
			var odbcManager = new ODBCManager
			{
				TableName = a.gv.꾕꽓(),
				CommandModel = string.Format(a.gv.꾕꽛(), 꾂꼴),
			};
			odbcManager.AddArgumentsValue(a.gv.꾊꽹(), @as.CodigoEmpresa);
			꽒.ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, odbcManager, by);
		}
	}
}
