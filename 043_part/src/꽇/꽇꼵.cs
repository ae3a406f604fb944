/*
 * Reads every element of one tag under a child of the imported XML and stores a numbered row for
 * each element that has children. Processar gathers a text and two decimals into the properties
 * and calls SaveItem. SaveItem increments Sequence and sends that number, the values, and the
 * company, identifier and sequential number from the context in one ODBC command.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Xml;

namespace 꽇
{
	public class 꽇꼵 : MigracaoDocumentos.ImportadorXml
	{
		private int Sequence { get; set; }

		private string Text { get; set; }

		private decimal FirstValue { get; set; }

		private decimal SecondValue { get; set; }

		public 꽇꼵(MultiConexaoSybase connection, 꽀.LogGrupo context, XmlNode document, 꼻.ReinfEnvioLote log) : base(connection, context, document, log)
		{
		}

		public override bool Processar()
		{
			// Numbering restarts at each call. SaveItem increments before building the command, so
			// the first saved row gets 1 and the third gets 3.
			this.Sequence = 0;
			foreach (XmlNode node in base.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꼮()))
			{
				bool hasChildNodes = node.HasChildNodes;
				if (hasChildNodes)
				{
					// Only SecondValue is reset for each element. Text and FirstValue keep the
					// previous element's values if an element lacks those children.
					this.SecondValue = decimal.Zero;
					foreach (XmlNode item in node.ChildNodes)
					{
						bool flag = item.Name == a.gv.꽡꾗();
						if (flag)
						{
							this.Text = item.InnerText;
						}
						bool flag2 = item.Name == a.gv.꽡꽯();
						if (flag2)
						{
							this.FirstValue = Convert.ToDecimal(item.InnerText);
						}
						bool flag3 = item.Name == a.gv.꽡꽻();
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
				int count = this.Sequence;
				// The number is taken before the command runs. A failed insert that is only logged
				// still uses it up, and the next row gets the following number.
				this.Sequence = count + 1;
				string commandModel = global::꼻.꼻꾓.꽦();
				ODBCManager odbcmanager = new ODBCManager
				{
					CommandModel = commandModel.ToString()
				};
				odbcmanager.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
				odbcmanager.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
				odbcmanager.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
				odbcmanager.AddArgumentsValue(a.gv.꾅꽫(), this.Sequence);
				odbcmanager.AddArgumentsValue(a.gv.꽡꾐(), this.Text);
				odbcmanager.AddArgumentsValue(a.gv.꽡꽪(), this.FirstValue);
				odbcmanager.AddArgumentsValue(a.gv.꽡꽌(), this.SecondValue);
				((ConexaoDBODBC)base.Conexao).ExecuteCommand(odbcmanager, false);
			}
			catch (DBConcurrencyException)
			{
				throw new DBConcurrencyException();
			}
			catch (Exception ex)
			{
				base.Log.GravarLog(a.gv.꽡꼰() + base.Contexto.GetEmpresa().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
			}
			return true;
		}
	}
}
