/*
 * Clears one set of rows and rewrites it from the imported XML, for the context's company,
 * identifier and sequential number. Processar first runs a clearing command with the flag 'N'. It
 * then walks five element groups, each chosen by a tag suffix and tied to a fixed Kind. For every
 * element with children it reads a code, a description and two decimals, and SaveItem inserts them
 * as a row. At the end MarkProcessed sends the same key with the flag 'S'.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Globalization;
using System.Xml;

namespace 꽇
{
	public class TotalizadorReinf4099 : MigracaoDocumentos.ImportadorXml
	{
		private bool Cleared { get; set; }

		private int Kind { get; set; }

		private int Code { get; set; }

		private string Description { get; set; }

		private decimal FirstValue { get; set; }

		private decimal SecondValue { get; set; }

		public TotalizadorReinf4099(MultiConexaoSybase connection, 꽀.LogGrupo context, XmlNode document, 꼻.ReinfEnvioLote log) : base(connection, context, document, log)
		{
		}

		public override bool Processar()
		{
			string text = a.gv.꽵();
			// This is the number of groups in the switch below. Each pass from 1 to 5 sets both
			// the tag suffix and the Kind saved with that group's rows. For example, pass 4 reads
			// elements named by the prefix plus the fourth suffix and saves each one with Kind 11.
			int num = 5;
			// ClearItems runs once, before any row is saved. If a code or decimal below fails to
			// convert, the exception leaves Processar after this clearing but before MarkProcessed
			// runs.
			this.ClearItems();
			for (int i = 1; i <= num; i++)
			{
				switch (i)
				{
				case 1:
					text = a.gv.꽡꽽();
					this.Kind = 6;
					break;
				case 2:
					text = a.gv.꽡꽘();
					this.Kind = 4;
					break;
				case 3:
					text = a.gv.꽡꼝();
					this.Kind = 1;
					break;
				case 4:
					text = a.gv.꽡꽶();
					this.Kind = 11;
					break;
				case 5:
					text = a.gv.꽡꽊();
					this.Kind = 30;
					break;
				}
				foreach (XmlNode node in base.Xml[a.gv.꽡꽲()].GetElementsByTagName(a.gv.꽡꾇() + text))
				{
					bool hasChildNodes = node.HasChildNodes;
					if (hasChildNodes)
					{
						// Only Code and SecondValue are reset for each element. Description and
						// FirstValue keep the previous element's values when an element lacks
						// those children.
						this.Code = 0;
						this.SecondValue = decimal.Zero;
						foreach (XmlNode xmlNode in node.ChildNodes)
						{
							bool flag = xmlNode.Name == a.gv.꽡꽴() + text;
							if (flag)
							{
								this.Code = Convert.ToInt32(xmlNode.InnerText);
							}
							bool flag2 = xmlNode.Name == a.gv.꽡꾕() + text;
							if (flag2)
							{
								this.Description = xmlNode.InnerText;
							}
							bool flag3 = xmlNode.Name == a.gv.꽡꽬() + text + a.gv.꽡꽕();
							if (flag3)
							{
								// Both decimals are parsed with the culture named by this string,
								// not the current one, so the decimal separator does not depend on
								// the machine's settings.
								this.FirstValue = Convert.ToDecimal(xmlNode.InnerText, new CultureInfo(a.gv.꽩꽧()));
							}
							bool flag4 = xmlNode.Name == a.gv.꽡꽬() + text + a.gv.꽡꼶();
							if (flag4)
							{
								this.SecondValue = Convert.ToDecimal(xmlNode.InnerText, new CultureInfo(a.gv.꽩꽧()));
							}
						}
						this.SaveItem();
					}
				}
			}
			// Cleared is set at the start of ClearItems, before its command runs. So it is true
			// here even when clearing failed and was only logged.
			bool flag5 = this.Cleared;
			if (flag5)
			{
				this.MarkProcessed();
			}
			return true;
		}

		private bool ClearItems()
		{
			try
			{
				this.Cleared = true;
				string commandModel = global::꼻.꼻꾓.꽼();
				ODBCManager odbcmanager = new ODBCManager
				{
					CommandModel = commandModel.ToString()
				};
				odbcmanager.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
				odbcmanager.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
				odbcmanager.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
				odbcmanager.AddArgumentsValue(a.gv.꽡꽹(), 'N');
				((ConexaoDBODBC)base.Conexao).ExecuteCommand(odbcmanager, false);
			}
			catch (DBConcurrencyException)
			{
				// A concurrency error is rethrown as a new exception and stops Processar. Other
				// errors in this method and in the other two command methods are logged with the
				// company code and swallowed, and each method returns true.
				throw new DBConcurrencyException();
			}
			catch (Exception ex)
			{
				base.Log.GravarLog(a.gv.꽡꼹() + base.Contexto.GetEmpresa().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
			}
			return true;
		}

		private bool MarkProcessed()
		{
			try
			{
				string commandModel = global::꼻.꼻꾓.꼹();
				ODBCManager odbcmanager = new ODBCManager
				{
					CommandModel = commandModel.ToString()
				};
				odbcmanager.AddArgumentsValue(a.gv.꽡꽹(), 'S');
				odbcmanager.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
				odbcmanager.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
				odbcmanager.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
				((ConexaoDBODBC)base.Conexao).ExecuteCommand(odbcmanager, false);
			}
			catch (DBConcurrencyException)
			{
				throw new DBConcurrencyException();
			}
			catch (Exception ex)
			{
				base.Log.GravarLog(a.gv.꽡꼟() + base.Contexto.GetEmpresa().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
			}
			return true;
		}

		private bool SaveItem()
		{
			try
			{
				string commandModel = global::꼻.꼻꾓.꽵();
				ODBCManager odbcmanager = new ODBCManager
				{
					CommandModel = commandModel.ToString()
				};
				odbcmanager.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
				odbcmanager.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
				odbcmanager.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
				odbcmanager.AddArgumentsValue(a.gv.꽢꾓(), this.Kind);
				odbcmanager.AddArgumentsValue(a.gv.꽡꾒(), this.Code);
				odbcmanager.AddArgumentsValue(a.gv.꽡꾐(), this.Description);
				odbcmanager.AddArgumentsValue(a.gv.꽡꽞(), this.FirstValue);
				odbcmanager.AddArgumentsValue(a.gv.꽡꼧(), this.SecondValue);
				((ConexaoDBODBC)base.Conexao).ExecuteCommand(odbcmanager, false);
			}
			catch (DBConcurrencyException)
			{
				throw new DBConcurrencyException();
			}
			catch (Exception ex)
			{
				base.Log.GravarLog(a.gv.꽡꼟() + base.Contexto.GetEmpresa().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
			}
			return true;
		}
	}
}
