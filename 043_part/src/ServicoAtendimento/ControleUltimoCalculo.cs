using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace ServicoAtendimento
{
	public class ControleUltimoCalculo
	{
		/// <summary>
		/// Grava a data e hora do último cálculo quando for mais recente que a registrada
		/// </summary>
		/// <param name="dataCalculo">Data e hora do cálculo</param>
		/// <param name="conexao">Conexão com o banco</param>
		public void GravarDataUltimoCalculo(DateTime dataCalculo, MultiConexaoSybase conexao, bool usarTransacao = false)
		{
			// Reads the stored value before deciding to write. The read and the write are separate
			// commands, so two concurrent callers can both pass the check.
			DateTime? ultimaData = BuscarDataUltimoCalculo(conexao, usarTransacao);

			// A null stored date means nothing usable is recorded, so any date is accepted. An
			// equal or older date is ignored.
			if (dataCalculo > ultimaData || ultimaData == null)
			{
				ODBCManager comando;
				StringBuilder sql = new StringBuilder();
				sql.Length = 0;
				// Chooses between an insert for an empty table and an update when a row already
				// exists; the same query is used as for reading the date.
				if (!TabelaPreenchida(conexao, usarTransacao))
				{
					sql.Append(a.gv.꾑꾁());
				}
				else
				{
					sql.Append(a.gv.꾑꼭());
				}

				comando = new ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꾑꼛() };
				// The date is bound as text in a fixed format, so it must parse back with
				// DateTime.Parse in BuscarDataUltimoCalculo.
				comando.AddArgumentsValue(a.gv.꽆꽈(), dataCalculo.ToString(a.gv.꼺꼟()));
				conexao.ExecuteCommand(comando, usarTransacao);
			}
		}

		/// <summary>
		/// Busca a data e hora do ultimo cálculo realizado
		/// </summary>
		/// <param name="conexao">Conexão com o banco</param>
		public DateTime? BuscarDataUltimoCalculo(MultiConexaoSybase conexao, bool usarTransacao = false)
		{
			DateTime? rt = null;
			var cnCommandModel = a.gv.꾑꼸();

			ODBCManager comando = new ODBCManager() { CommandModel = cnCommandModel.ToString(), TableName = a.gv.꾑꼛() };
			using (DataTable dt = conexao.GetDataTable(comando, usarTransacao))
			{
				// Only the first row is read. An empty or null column yields null instead of a
				// parse error, but non-empty text that does not parse throws.
				if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][a.gv.꽆꽈()].ToString()))
				{
					rt = DateTime.Parse(dt.Rows[0][a.gv.꽆꽈()].ToString());
				}
			}

			return rt;
		}

		/// <summary>
		/// Verifica se a tabela está preenchida
		/// </summary>
		/// <param name="conexao">Conexão com o banco</param>
		public bool TabelaPreenchida(MultiConexaoSybase conexao, bool usarTransacao = false)
		{
			var cnCommandModel = a.gv.꾑꼸();

			ODBCManager comando = new ODBCManager() { CommandModel = cnCommandModel.ToString(), TableName = a.gv.꾑꼛() };
			using (DataTable dt = conexao.GetDataTable(comando, usarTransacao))
			{
				// Only the row count matters, so a row with an empty date still counts as filled,
				// and the update path is then taken.
				if (dt.Rows.Count > 0)
				{
					return true;
				}
			}

			return false;
		}
	}
}
