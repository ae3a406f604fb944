/*
 * Keeps process-wide settings in static fields and fills them from one of two sources. Load picks
 * the source by its flag: either the static 꽀.DadosProxyServico values or the key/value rows
 * returned by a database query. On the database path each row is matched by key against the
 * branches, so a row with an unmatched key is ignored and a field whose key is absent keeps its
 * previous value.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using Platform;
using ConexoesDBODBC;
using ConexoesDBODBC.Sybase;
using MultiConexaoSybase = ConexoesDBODBC.Sybase.MultiConexaoSybase;
using System.Windows.Forms;
using ConexoesDBODBC.Util;
namespace 꽫
{
	public static class IntegrationSettings
	{
		public static string Token = a.gv.꽵();

		public static int Code = 0;

		public static string Secret = a.gv.꽵();

		public static string Key = a.gv.꽵();

		public static bool Enabled = false;

		public static void Load(bool fromDatabase, MultiConexaoSybase connection, 꽫꾃 context)
		{
			if (fromDatabase)
			{
				LoadFromDatabase(connection, context);
				// Returning here stops the static source from overwriting the values just read
				// from the database.
				return;
			}
			Token = global::꽀.DadosProxyServico.EnderecoProxy;
			Code = global::꽀.DadosProxyServico.Porta;
			Secret = global::꽀.DadosProxyServico.Senha;
			Enabled = global::꽀.DadosProxyServico.UtilizaProxy;
			Key = global::꽀.DadosProxyServico.Usuario;
		}

		private static void LoadFromDatabase(MultiConexaoSybase connection, 꽫꾃 context)
		{
			try
			{
				string query = 꽫꼠.꼦();
				ODBCManager manager = new ODBCManager();
				manager.CommandModel = query.ToString();
				manager.TableName = a.gv.꾉꼫();
				manager.AddArgumentsValue(a.gv.꽉(), (object)a.gv.꾉꽤());
				manager.AddArgumentsValue(a.gv.꼨꼸(), (object)a.gv.꾉꾂());
				using (DataTable dataTable = connection.GetDataTable(manager, false))
				{
					// When there are no rows, every field keeps whatever it held before this call.
					if (dataTable.Rows.Count <= 0)
					{
						return;
					}
					foreach (DataRow row in dataTable.Rows)
					{
						string key = row[a.gv.꼼()].ToString();
						string value = row[a.gv.꼪()].ToString();
						if (!(key == a.gv.꾉꽖()))
						{
							if (key == a.gv.꾉꾔())
							{
								// Convert.ToInt32 throws on a non-numeric value. The catch below
								// then sets Enabled to false, while fields already assigned by
								// earlier rows keep their new values.
								Code = Convert.ToInt32(value);
							}
							else if (key == a.gv.꽰꾂())
							{
								Secret = new Criptografia.Senha().Descriptografa(value);
							}
							else if (key == a.gv.꼨꼸())
							{
								Key = value;
							}
							else if (key == a.gv.꾉꽢())
							{
								// Enabled is true only when the value exactly equals this string,
								// compared ordinally and case-sensitively.
								Enabled = (value == a.gv.꼛());
							}
						}
						else
						{
							Token = value;
						}
					}
				}
			}
			catch
			{
				// Any failure in the query, reading or decryption ends up here, so a failed load
				// disables the settings instead of throwing.
				Enabled = false;
			}
		}
	}
}
