/*
 * Reads each element of one tag found under two nested child elements of the imported XML, and
 * stores one database row for each element that has children. For every such element, Processar
 * gathers one text child and two decimal children into the properties. It then calls SaveItem,
 * which sends them in one ODBC command together with the company, identifier and sequential number
 * from the context. The properties carry the values from the reading loop into SaveItem.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Xml;

namespace 꽇
{
	public class TotalizadorReinf3010 : MigracaoDocumentos.ImportadorXml
	{
		private string Text { get; set; }

		private decimal FirstValue { get; set; }

		private decimal SecondValue { get; set; }

		public TotalizadorReinf3010(MultiConexaoSybase connection, 꽀.LogGrupo context, XmlNode document, 꼻.ReinfEnvioLote log) : base(connection, context, document, log)
		{
		}

		public override bool Processar()
		{
			foreach (XmlNode node in base.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꽜()))
			{
				bool hasChildNodes = node.HasChildNodes;
				if (hasChildNodes)
				{
					// Fields are reset for each node, so a node missing a child saves an
					// empty or zero value for it.
					this.Text = string.Empty;
					this.FirstValue = 0m;
					this.SecondValue = 0m;
					foreach (XmlNode item in node.ChildNodes)
					{
						bool flag = item.Name == a.gv.꽡꽾();
						if (flag)
						{
							this.Text = item.InnerText;
						}
						bool flag2 = item.Name == a.gv.꽡꾍();
						if (flag2)
						{
							// Convert.ToDecimal uses the current culture here. A child whose text
							// is not a number throws out of Processar, because only SaveItem
							// catches errors.
							this.FirstValue = Convert.ToDecimal(item.InnerText);
						}
						bool flag3 = item.Name == a.gv.꽡꼳();
						if (flag3)
						{
							this.SecondValue = Convert.ToDecimal(item.InnerText);
						}
					}
					this.SaveItem();
				}
			}
			return true;
		}

		private bool SaveItem()
		{
			try
			{
				string commandModel = global::꼻.꼻꾓.꽍();
				ODBCManager odbcmanager = new ODBCManager
				{
					CommandModel = commandModel.ToString()
				};
				odbcmanager.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
				odbcmanager.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
				odbcmanager.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
				odbcmanager.AddArgumentsValue(a.gv.꽡꾐(), this.Text);
				odbcmanager.AddArgumentsValue(a.gv.꽡꼙(), this.FirstValue);
				odbcmanager.AddArgumentsValue(a.gv.꽡꽪(), this.SecondValue);
				((ConexaoDBODBC)base.Conexao).ExecuteCommand(odbcmanager, false);
			}
			catch (DBConcurrencyException)
			{
				// A concurrency error is passed up as a new exception and stops the import. Any
				// other error is logged with the company code and swallowed, and the method still
				// returns true.
				throw new DBConcurrencyException();
			}
			catch (Exception ex)
			{
				base.Log.GravarLog(a.gv.꽡꽡() + base.Contexto.GetEmpresa().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
			}
			return true;
		}
	}
}
