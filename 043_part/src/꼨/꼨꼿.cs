/*
 * Writes a record for a company and task event into one of three table sets, picked by closing
 * type, plus the rows that follow from it. The public entry method copies values from the company,
 * task, routine and event into fields and checks several settings. It then calls SetTables before
 * FindPreviousClosing, because every query is built from the table and column fields that
 * SetTables fills. When a single nearest earlier row is found, its keys go into the shared task
 * data object, the task call runs, and either numbered cash book entries or a fixed percent entry
 * are inserted. Otherwise the task call runs with a force flag that depends on a deadline.
 */
using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using gv = a.gv;

namespace 꼨
{
	/**
	 * @brief Classe de regras de negócio para a criação do registro de tarefa
	 */
	public class 꼨꼿
	{
		#region Atributos

		/// <summary>
		/// Both companyCode and linkedCompanyCode are assigned from the same company.꽀() value in
		/// the entry method; taskCompanyCode comes from the task instead.
		/// </summary>
		private long companyCode;
		private long linkedCompanyCode;
		private long taskCompanyCode;
		/// <summary>
		/// entryCode, legacyParameterCode, legacyRoutineCode, externalRoutineCode, taskSituation
		/// and interestDate are filled only by FindPreviousClosing from the matched row, so they
		/// hold no new values unless a match was made.
		/// </summary>
		private long entryCode;
		private long legacyParameterCode;
		private long externalRoutineCode;
		private long taskSituation;
		/// <summary>
		/// historyCode is assigned only inside InsertCashBookEntry and is never reset, so a later
		/// entry whose task data slot is zero keeps the code set by an earlier entry.
		/// </summary>
		private long historyCode;
		private long closingType;
		private long legacyRoutineCode;
		private string filterValue;
		/// <summary>
		/// mainTable through extraSuffix, together with the two tableNames values, are set by
		/// SetTables and read by every query builder in this class.
		/// </summary>
		private string mainTable;
		private string joinTable;
		private string secondaryJoinTable;
		private string fixedPercentTable;
		private string dateColumn;
		private string keySuffix;
		private string columnSuffix;
		private string extraColumn;
		private string extraValue;
		private string extraSuffix;
		private double baseValue;
		/// <summary>
		/// comparisonValue is baseValue unless the routine supplies additional values;
		/// FindPreviousClosing passes it alongside baseValue as query arguments.
		/// </summary>
		private double comparisonValue;
		private double secondValue;
		private double thirdValue;
		private double fourthValue;
		private bool isFixedPercent;
		private bool hasAdditionalValues;
		private bool useTaskHistory;
		/// <summary>
		/// closingDate starts from the task event and is replaced by the matched row's date in
		/// FindPreviousClosing, so later steps see the matched date.
		/// </summary>
		private DateTime closingDate;
		private DateTime referenceDate;
		private DateTime interestDate;

		private MultiConexaoSybase connection;
		private 꼨꽨 taskSettings;
		private ValidadorEmpresa moduleChecker;
		private TabelaEntidadeParticipante tableNames;
		/// <summary>
		/// taskData is the same object the caller passes in, and the entry method writes the
		/// matched keys into it before handing it to the task call.
		/// </summary>
		private 꼨꽔 taskData;

		#endregion Atributos

		#region Métodos

		/**
		 * @brief Método responsável por gerar o registro na TPR03040
		 */
		public void 꽀(꼨꾕 company, 꼨꼪 task, ConteudoTransacao taskEvent, 꼨꼧 routine, 꼨꽔 taskData, MultiConexaoSybase connection, bool hasTask, bool forceGeneration, int option)
		{
			this.connection = connection;
			this.taskData = taskData;
			long companyKey = company.꽫();
			this.tableNames = new TabelaEntidadeParticipante();
			this.moduleChecker = new ValidadorEmpresa(company.꽀(), this.connection);
			this.taskCompanyCode = task.꽀(company, this.connection);
			this.taskSettings = new 꼨꽨(this.taskCompanyCode, company.꽀(), this.connection, companyKey);

			// When the routine check and the setting both pass and no task exists yet, all work is
			// handed to the task call with both flags false, and no other step runs.
			if ((routine.꽀(company.꽀(), routine.꽿(), connection) && this.taskSettings.꽰()) && (hasTask == false))
			{
				(task).꽀(company, taskEvent, routine, taskData, connection, false, false, option);
				return;
			}

			// If the module check fails, the method returns before any field besides the
			// connection, task data, table names, checker, task company code and settings has been
			// set.
			if (!this.moduleChecker.꽫())
			{
				return;
			}

			this.companyCode = company.꽀();
			this.linkedCompanyCode = company.꽀();
			// The fixed percent mode is chosen when the event code equals either of two gv values;
			// it later selects both the query clause and the insert path.
			if ((taskEvent.꾗꽮.꾗꽣) == gv.꾑꼤() || taskEvent.꾗꽮.꾗꽣 == gv.꾑꽙())
				this.isFixedPercent = true;
			else
				this.isFixedPercent = false;
			this.baseValue = routine.꽀();

			// The alternate event date is used only for one event code and only when it is set; a
			// DateTime.MinValue there falls back to the other date.
			if (taskEvent.꾗꽮.꾗꽣 == gv.꾑꽁() && taskEvent.꾗꽮.꾗꽎.꾗꽤 != DateTime.MinValue) {
				this.closingDate = taskEvent.꾗꽮.꾗꽎.꾗꽤;
			} else {
				this.closingDate = taskEvent.꾗꽮.꾗꽎.꾗꼺;
			}

			this.referenceDate = routine.꽀(company.꼨() == 1);
			this.closingType = routine.꽆();
			this.filterValue = routine.꽏();
			this.extraValue = routine.꼦();
			this.hasAdditionalValues = routine.꾅();
			this.useTaskHistory = (task.꼻());

			if (this.hasAdditionalValues)
			{
				this.comparisonValue = routine.꽫();
				this.secondValue = routine.꽇();
				this.thirdValue = routine.꽋();
				this.fourthValue = routine.꽰();
			}
			else
			{
				this.comparisonValue = this.baseValue;
			}

			// Generation needs three checks in a row: a setting picked by closing type (type 1
			// uses one flag, any other type a second), another setting, and the routine's own
			// flag.
			bool canGenerate = (this.closingType == 1) ? this.taskSettings.꽇() : this.taskSettings.꽋();
			canGenerate = canGenerate && this.taskSettings.꾅();
			if (canGenerate)
				canGenerate = routine.꼱();


			if (!canGenerate)
			{
				return;
			}

			// The open check runs before SetTables, but FindPreviousClosing runs after it and only
			// when isOpen is true, because && short-circuits.
			bool isOpen = (routine.꽀(this.companyCode, companyKey, this.referenceDate));
			// Must come before FindPreviousClosing; for closing type 2 that search may switch the
			// tables and closingType to type 3, and the inserts below then use whichever set is
			// left.
			this.SetTables(this.closingType);
			if (isOpen && this.FindPreviousClosing() == true)
			{
				routine.꽫(true);

				(taskData).꽫(this.closingDate);
				taskData.꼻(this.legacyRoutineCode);
				taskData.꼨(this.legacyParameterCode);
				taskData.꽒(this.externalRoutineCode);
				taskData.꽀(this.taskSituation);
				taskData.꽀(this.interestDate);

				(task).꽀(company, taskEvent, routine, taskData, connection, hasTask, forceGeneration, option);
				// useTaskHistory is read again after the task call, so the cash book entries use
				// the value as it stands after that call.
				this.useTaskHistory = (task.꼻());
				if (!this.isFixedPercent)
				{
					// Entry type 1 is always written with baseValue; types 2 to 4 follow only for
					// positive additional values, so a zero or negative value skips its entry.
					this.InsertCashBookEntry(1, this.baseValue);
					if (this.hasAdditionalValues)
					{
						if (this.secondValue > 0)
						{
							this.InsertCashBookEntry(2, this.secondValue);
						}

						if (this.thirdValue > 0)
						{
							this.InsertCashBookEntry(3, this.thirdValue);
						}

						if (this.fourthValue > 0)
						{
							this.InsertCashBookEntry(4, this.fourthValue);
						}
					}

					if (hasTask == true)
					{
						// With an existing task, its record is updated through the companion
						// overload once the entries are written.
						this.꽀(this.companyCode, task.꾉(), connection);
					}
				}
				else
				{
					this.InsertFixedPercentEntry();
				}
			}
			else
			{
				// This branch covers a closed period, no previous closing, or a tied match.
				routine.꽫(false);

				if (hasTask == false)
				{
					bool isTypeOne = (company.꼨() == 1);
					DateTime competence = routine.꽀(isTypeOne);
					// The limit is the first day of the month after the competence, plus the
					// setting minus one days. For example, with a setting of 10 and a competence
					// in month M, the limit is day 10 of month M+1.
					DateTime limitDate = new DateTime(competence.Year, competence.Month, 1).AddMonths(1).AddDays(this.taskSettings.꼲() - 1);
					bool withinDeadline = DateTime.Now.Date <= limitDate;
					if (withinDeadline)
					{
						// Inside the deadline, 4 is stored through the long overload of 꽫, which
						// sets 꼠꼣; past the deadline, the task call receives forceGeneration as
						// true.
						taskData.꽫(4);
					}
					(task).꽀(company, taskEvent, routine, taskData, connection, false, !withinDeadline, option);
				}
			}
		}

		/**
		 * @brief Método responsável por atualizar o o registro da TPR03040 conforme situação
		 */
		public void 꽀(long companyCode, long taskCode, MultiConexaoSybase connection)
		{
			// Builds a fixed command from gv and binds one argument to 0, plus the company and
			// task codes as strings.
			StringBuilder sql = new StringBuilder();

			sql.Append(gv.꼱꾏());

			ODBCManager command = new ODBCManager();
			command.CommandModel = sql.ToString();
			command.TableName = gv.꼱꽈();

			command.AddArgumentsValue(gv.꽫꽍(), 0);
			command.AddArgumentsValue(gv.꼱꾓(), companyCode.ToString());
			command.AddArgumentsValue(gv.꾊꽀(), taskCode.ToString());

			((ConexaoDBODBC)connection).ExecuteCommand(command, true);
		}

		/**
		 * @brief Método responsável por retornar a abertura para Cálculo ou Livro Caixa verificando fechamento anterior.
		 * @return retorna retorna a abertura para Cálculo ou Livro Caixa
		 */
		private bool FindPreviousClosing()
		{
			// hasSecondClosing and hasThirdClosing are used only for closing type 2, which
			// compares the type 2 tables with the type 3 tables.
			bool  hasClosing = false, hasSecondClosing = false, hasThirdClosing = false;

			StringBuilder sql = new StringBuilder();

			sql.Length = 0;
			// The query text is built from the table and column fields set by SetTables, so this
			// method gives a different query for each closing type.
			sql.Append(gv.꾊꽫() + this.tableNames.꽒() + gv.꽏꽩() + this.tableNames.꽒() + gv.꽎());
			sql.Append(gv.꾊꼻() + this.columnSuffix + gv.꾊꼨() + this.columnSuffix + gv.꽎());
			sql.Append(gv.꾊꽒() + this.tableNames.꽒() + gv.꾊꾈() + this.tableNames.꽒() + gv.꽎());
			sql.Append(gv.꼻꾕() + this.dateColumn + gv.꼵꼜() + this.dateColumn + gv.꽎());
			sql.Append(gv.꾊꽷());
			sql.Append(gv.꾊꽇());
			sql.Append(gv.꾊꽋() + this.columnSuffix);
			sql.Append(gv.꼵꽝() + this.mainTable + gv.꾊꽰());
			sql.Append(gv.꾊꾅() + this.joinTable + gv.꾊꼲() + this.tableNames.꽒() + gv.꾊꽿() + this.tableNames.꽒() + gv.꼻꽴());
			sql.Append(gv.꾊꾅() + this.secondaryJoinTable + gv.꾊꾉() + this.keySuffix + gv.꾊꽿() + this.keySuffix + gv.꼻꽴());
			sql.Append(gv.꾊꽄() + this.columnSuffix + gv.꾊꼵() + this.joinTable + gv.꾊꾐() + this.tableNames.꽒() + gv.꾊꽿() + this.tableNames.꽒() + gv.꾊꽪());
			sql.Append(gv.꾊꼰() + this.keySuffix + gv.꾊꾃() + this.columnSuffix + gv.꾊꽩() + this.columnSuffix + gv.꾊꼠() + this.columnSuffix + gv.꾊꽍());
			// The fixed percent mode changes the clause that references the first table name and
			// adds a clause with extraColumn and extraSuffix, which is matched by the extra
			// argument below.
			sql.Append(this.isFixedPercent ? 
				gv.꾊꽮() + this.tableNames.꽀() + gv.꾊꽗() : 
				gv.꾊꼴() + this.tableNames.꽀() + gv.꾊꽗());
			sql.Append(string.Format(gv.꾊꽣(),  this.columnSuffix, 1, this.tableNames.꽒(), this.tableNames.꽒(), this.columnSuffix, this.columnSuffix));
			sql.Append(this.isFixedPercent ? 
				gv.꾊꽃() + this.columnSuffix + gv.꾊꽦() + this.extraColumn + gv.꽃꽉() + this.extraSuffix + gv.꼴꼳() : 
				gv.꼻꽴());
			sql.Append(gv.꾊꽎() + this.columnSuffix);

			ODBCManager command = new ODBCManager();

			command.CommandModel = sql.ToString();
			command.TableName = this.mainTable;

			command.AddArgumentsValue(gv.꽷(), this.companyCode.ToString());
			command.AddArgumentsValue(gv.꽏꼫() + this.keySuffix, this.filterValue.ToString());
			command.AddArgumentsValue(gv.꾊꽼() + this.columnSuffix, this.closingDate.ToString(gv.꼻꽕()));
			command.AddArgumentsValue(gv.꾊꽼() + this.columnSuffix, this.closingDate.ToString(gv.꼻꽕()));
			command.AddArgumentsValue(gv.꾊꽵() + this.columnSuffix, this.comparisonValue);
			command.AddArgumentsValue(gv.꾊꽵() + this.columnSuffix, this.baseValue);

			if (this.isFixedPercent)
				command.AddArgumentsValue(gv.꾊꼹() + this.columnSuffix, this.baseValue);

			using (DataTable table = this.connection.GetDataTable(command, true))
			{
				// rowIndex stays -1 when the result is empty or no row wins, and the row fields
				// below are then not read for types 1 and 3.
				int rowIndex = -1;

				if (table.Rows.Count >= 1)
				{
					// Picks the row whose date is nearest to closingDate in whole days, in either
					// direction. Rows 5 days before and 1 day after give the second row. Rows 5
					// days before and 5 days after tie, matches becomes 2, and no row is picked.
					int smallestDifference = int.MaxValue;
					int matches = 0;

					for (int i = 0; i < table.Rows.Count; i++)
					{
						DateTime rowDate = Convert.ToDateTime(table.Rows[i][gv.꾊꽼() + this.columnSuffix]);
						int difference = Math.Abs((this.closingDate.Date - rowDate.Date).Days);
						if (difference < smallestDifference)
						{
							smallestDifference = difference;
							rowIndex = i;
							matches = 1;
						}
						else if (difference == smallestDifference)
						{
							matches++;
						}
					}

					if (rowIndex >= 0 && matches == 1)
					{
						// Types 1 and 3 set the main result directly; type 2 records its own
						// result separately so it can be compared with the type 3 tables.
						if ((this.closingType == 1) || (this.closingType == 3))
						{
							hasClosing = true;
						}

						if (this.closingType == 2)
						{
							hasSecondClosing = true;
						}
					}
				}

				// Type 2 switches closingType and the tables to type 3 and recurses once; in that
				// call the type 2 block is skipped. If both sets match or neither does, the result
				// is false and the type 3 state is left in place.
				if (this.closingType == 2)
				{
					this.SetTables(this.closingType = 3);
					hasThirdClosing = this.FindPreviousClosing();

					if (hasSecondClosing == hasThirdClosing)
					{
						return false;
					}

					// If only the type 2 tables matched, the type 2 tables and closingType are
					// restored, and the row is read from this call's table. If only type 3
					// matched, the recursive call has already filled the row fields, so the read
					// below is skipped.
					if (hasSecondClosing)
					{
						this.SetTables(this.closingType = 2);
					}

					hasClosing = true;
				}

				if (hasClosing && hasThirdClosing == false)
				{
					this.entryCode = Convert.ToInt64(table.Rows[rowIndex][gv.꽵꽧() + this.tableNames.꽒()]);
					this.legacyParameterCode = Convert.ToInt64(table.Rows[rowIndex][gv.꾊꼺() + this.columnSuffix]);
					this.legacyRoutineCode = Convert.ToInt64(table.Rows[rowIndex][gv.꾊꼥() + this.tableNames.꽒()]);
					this.externalRoutineCode = Convert.ToInt64(table.Rows[rowIndex][gv.꾊꼦()]);
					this.taskSituation = Convert.ToInt64(table.Rows[rowIndex][gv.꾊꽆()]);
					// dateColumn is set by every case of SetTables, so the fallback key applies
					// only when SetTables received a type other than 1, 2 or 3 on a new instance.
					this.interestDate = Convert.ToDateTime(table.Rows[rowIndex][this.dateColumn ?? gv.꽵()]);
					this.closingDate = Convert.ToDateTime(table.Rows[rowIndex][gv.꾊꽼() + this.columnSuffix]);
				}
			}

			return hasClosing;
		}

		/**
		 * @brief Método responsável por gerar os registros de lançamentos do livro caixa caso o mês seja fechado
		 */
		private void InsertCashBookEntry(long entryType, double value)
		{
			// Entry types 1 to 4 read 꼠꽐, 꼠꼾, 꼠꼩 and 꼠꼘 in that order; a zero slot leaves
			// historyCode unchanged.
			if (this.useTaskHistory)
			{
				switch (entryType)
				{
					case 1:
						if (this.taskData.꼠꽐 > 0)
							this.historyCode = this.taskData.꼠꽐;

						break;
					case 2:
						if (this.taskData.꼠꼾 > 0)
							this.historyCode = this.taskData.꼠꼾;

						break;
					case 3:
						if (this.taskData.꼠꼩 > 0)
							this.historyCode = this.taskData.꼠꼩;

						break;
					case 4:
						if (this.taskData.꼠꼘 > 0)
							this.historyCode = this.taskData.꼠꼘;

						break;
				}
			}

			StringBuilder sql = new StringBuilder();

			sql.Append(gv.꼨꽊() + this.tableNames.꽀());
			sql.Append(gv.꾊꽏() + this.tableNames.꽒() + gv.꾊꾑() + this.columnSuffix + gv.꾊꼱() + this.columnSuffix + gv.꾊꾊() + this.columnSuffix + gv.꾊꽟() + this.columnSuffix + gv.꾊꽌() + this.columnSuffix + gv.꾊꼫() + this.columnSuffix + gv.꾊꽤() + this.extraColumn + gv.꾊꾂() + this.columnSuffix + gv.꼻꽴());
			sql.Append(gv.꾊꽖());

			ODBCManager command = new ODBCManager();

			command.CommandModel = sql.ToString();
			command.TableName = this.tableNames.꽀();

			command.AddArgumentsValue(gv.꽷(), this.companyCode.ToString());
			command.AddArgumentsValue(gv.꽵꽧() + this.tableNames.꽒(), this.entryCode.ToString());
			command.AddArgumentsValue(gv.꾊꾔() + this.columnSuffix, this.referenceDate.ToString(gv.꼻꽕()));
			command.AddArgumentsValue(gv.꾅꽊() + this.columnSuffix, entryType.ToString());
			command.AddArgumentsValue(gv.꾊꼺() + this.columnSuffix, this.legacyParameterCode.ToString());
			command.AddArgumentsValue(gv.꾊꽢() + this.columnSuffix, (1).ToString());
			command.AddArgumentsValue(gv.꾊꼹() + this.columnSuffix, value);
			command.AddArgumentsValue(gv.꾊꾋() + this.columnSuffix, gv.꾊꽐());
			command.AddArgumentsValue(gv.꼱꾎(), (4).ToString());
			// extraValue is bound only for entry type 1; the other types bind the gv fallback
			// value under the same key.
			command.AddArgumentsValue(this.extraColumn ?? gv.꽵(), entryType == 1 ? this.extraValue.ToString() : gv.꽵());

			// The history column gets DBNull when no history code is set, so the insert keeps the
			// same argument list in both cases.
			if (this.historyCode > 0)
				command.AddArgumentsValue(gv.꾊꼾() + this.columnSuffix, this.historyCode.ToString());
			else
				command.AddArgumentsValue(gv.꾊꼾() + this.columnSuffix, DBNull.Value);

			((ConexaoDBODBC)this.connection).ExecuteCommand(command, true);

			// A second row is written only when a history code exists; it uses taskCompanyCode and
			// linkedCompanyCode instead of companyCode.
			if (this.historyCode > 0)
				this.InsertCashBookHistoryEntry(entryType);
		}

		/**
		 * @brief Método responsável por gerar os registros de lançamentos do percentual fixo caso o mesmo esteja ativo
		 */
		private void InsertFixedPercentEntry()
		{
			// The link row is made before the entry, with the same entryCode and
			// legacyParameterCode the entry uses.
			this.InsertFixedPercentLink();
			StringBuilder sql = new StringBuilder();

			sql.Append(gv.꾊꼩() + this.tableNames.꽀());
			sql.Append(gv.꽪());
			sql.Append(gv.꾊꼘() + this.tableNames.꽒() + gv.꾊꼣());
			sql.Append(gv.꾊꼮() + this.columnSuffix + gv.꾊꼣());
			sql.Append(gv.꾊꾗() + this.columnSuffix + gv.꾊꼣());
			sql.Append(gv.꾊꽯() + this.columnSuffix + gv.꾊꼣());
			sql.Append(gv.꾊꽻() + this.columnSuffix + gv.꾐꽖());

			// The history column is added to the text and to the arguments only for a positive
			// historyCode. In this path historyCode is not assigned, so it keeps any value left
			// from InsertCashBookEntry on the same instance.
			if(this.historyCode > 0)
				sql.Append(gv.꾊꽥() + this.columnSuffix + gv.꾐꽖());

			ODBCManager command = new ODBCManager();

			command.CommandModel = sql.ToString();
			command.TableName = this.fixedPercentTable;

			command.AddArgumentsValue(gv.꽷(), this.companyCode.ToString());
			command.AddArgumentsValue(gv.꽵꽧() + this.tableNames.꽒(), this.entryCode.ToString());
			command.AddArgumentsValue(gv.꾅꽊() + this.columnSuffix, (1).ToString());
			command.AddArgumentsValue(gv.꾊꼺() + this.columnSuffix, this.legacyParameterCode.ToString());
			command.AddArgumentsValue(gv.꾊꽢() + this.columnSuffix, (1).ToString());
			command.AddArgumentsValue(gv.꾊꼹() + this.columnSuffix, this.baseValue);

			if(this.historyCode > 0)
				command.AddArgumentsValue(gv.꾊꼾() + this.columnSuffix, this.historyCode.ToString());

			((ConexaoDBODBC)this.connection).ExecuteCommand(command, true);
		}

		/**
		 * @brief Método responsável por gerar o registro de vínculo entre percentual fixo e saldo do livro caixa
		 */
		private void InsertFixedPercentLink()
		{
			// The insert runs only when the existence query returns no row.
			if (!this.FixedPercentLinkExists())
			{
				// The inserted values are the six values the existence query filters on, so a
				// repeat call with the same fields finds the row and inserts nothing.
				StringBuilder sql = new StringBuilder();

				sql.Append(gv.꾊꼩() + this.fixedPercentTable);
				sql.Append(gv.꽪());
				sql.Append(gv.꾊꽸());
				sql.Append(gv.꾊꼚());
				sql.Append(gv.꾊꼘() + this.tableNames.꽒() + gv.꾊꼣());
				sql.Append(gv.꾊꼮() + this.columnSuffix + gv.꾊꼣());
				sql.Append(gv.꾊꾗() + this.columnSuffix + gv.꾐꽖());

				ODBCManager command = new ODBCManager();

				command.CommandModel = sql.ToString();
				command.TableName = this.fixedPercentTable;

				command.AddArgumentsValue(gv.꽷(), this.taskCompanyCode.ToString());
				command.AddArgumentsValue(gv.꾊꽹(), this.linkedCompanyCode.ToString());
				command.AddArgumentsValue(gv.꾊꽜(), this.historyCode.ToString());
				command.AddArgumentsValue(gv.꽵꽧() + this.tableNames.꽒(), this.entryCode.ToString());
				command.AddArgumentsValue(gv.꾅꽊() + this.columnSuffix, (1).ToString());
				command.AddArgumentsValue(gv.꾊꼺() + this.columnSuffix, this.legacyParameterCode.ToString());

				((ConexaoDBODBC)this.connection).ExecuteCommand(command, true);
			}
		}

		/**
		 * @brief Método responsável por verificar se resgistro de vínculo entre percentual fixo e saldo do livro caixa foi criado
		 */
		private bool FixedPercentLinkExists()
		{
			// Returns true for any count of matching rows above zero; the count itself is not
			// used.
			bool exists = false;
			StringBuilder sql = new StringBuilder();

			sql.Length = 0;
			sql.Append(gv.꾊꽾() + this.fixedPercentTable);
			sql.Append(gv.꽪());
			sql.Append(gv.꾊꾍());
			sql.Append(gv.꾊꼳());
			sql.Append(gv.꾊꼘() + this.tableNames.꽒() + gv.꾊꼣());
			sql.Append(gv.꾊꼮() + this.columnSuffix + gv.꾊꼣());
			sql.Append(gv.꾊꾗() + this.columnSuffix + gv.꾐꽖());

			ODBCManager command = new ODBCManager();

			command.CommandModel = sql.ToString();
			command.TableName = this.fixedPercentTable;

			// These six arguments must match those bound in InsertFixedPercentLink, or the
			// existence check and the insert would look at different keys.
			command.AddArgumentsValue(gv.꽷(), this.taskCompanyCode.ToString());
			command.AddArgumentsValue(gv.꾊꽹(), this.linkedCompanyCode.ToString());
			command.AddArgumentsValue(gv.꾊꽜(), this.historyCode.ToString());
			command.AddArgumentsValue(gv.꽵꽧() + this.tableNames.꽒(), this.entryCode.ToString());
			command.AddArgumentsValue(gv.꾅꽊() + this.columnSuffix, (1).ToString());
			command.AddArgumentsValue(gv.꾊꼺() + this.columnSuffix, this.legacyParameterCode.ToString());

			using (DataTable table = this.connection.GetDataTable(command, true))
			{
				if (table.Rows.Count > 0)
				{
					exists = true;
				}
			}

			return exists;
		}

		/**
		 * @brief Método responsável por gerar os registros de lançamentos do livro caixa caso o mesmo esteja ativo
		 */
		private void InsertCashBookHistoryEntry(long entryType)
		{
			StringBuilder sql = new StringBuilder();

			sql.Append(gv.꼨꽊() + this.fixedPercentTable + gv.꼻꾕());
			sql.Append(gv.꾊꼙() + this.tableNames.꽒() + gv.꾊꾑() + this.columnSuffix + gv.꾊꼱() + this.columnSuffix + gv.꾊꾊() + this.columnSuffix + gv.꾊꽟() + this.columnSuffix + gv.꾊꽡());
			sql.Append(gv.꾊꽽());

			ODBCManager command = new ODBCManager();

			command.CommandModel = sql.ToString();
			command.TableName = this.tableNames.꽀();

			// Binds historyCode under two keys and uses fixed values 0 and 1, along with the same
			// keys as the cash book entry.
			command.AddArgumentsValue(gv.꽷(), this.taskCompanyCode.ToString());
			command.AddArgumentsValue(gv.꾊꽜(), this.historyCode.ToString());
			command.AddArgumentsValue(gv.꾊꽹(), this.linkedCompanyCode.ToString());
			command.AddArgumentsValue(gv.꽵꽧() + this.tableNames.꽒(), this.entryCode.ToString());
			command.AddArgumentsValue(gv.꾊꾔() + this.columnSuffix, this.referenceDate.ToString(gv.꼻꽕()));
			command.AddArgumentsValue(gv.꾅꽊() + this.columnSuffix, entryType.ToString());
			command.AddArgumentsValue(gv.꾊꼺() + this.columnSuffix, this.legacyParameterCode.ToString());
			command.AddArgumentsValue(gv.꾊꽢() + this.columnSuffix, (1).ToString());
			command.AddArgumentsValue(gv.꽷꽹(), (0).ToString());
			command.AddArgumentsValue(gv.꾅꽊(), (1).ToString());
			command.AddArgumentsValue(gv.꾊꽘(), this.historyCode.ToString());
			command.AddArgumentsValue(gv.꾊꼝(), gv.꽍꽒());

			((ConexaoDBODBC)this.connection).ExecuteCommand(command, true);
		}

		/**
		 * @brief Método responsável por definir as tabelas e colunas conforme o tipo de fechamento
		 */
		private void SetTables(long type)
		{
			// Types 2 and 3 share keySuffix, secondaryJoinTable, extraColumn and extraSuffix and
			// differ in the rest. Any other type leaves all fields as they were.
			switch (type)
			{
				case 1:
					this.tableNames.꽀(gv.꾊꽶());
					this.tableNames.꽒(gv.꾊꽊());
					this.columnSuffix = (gv.꾊꽲());
					this.keySuffix = (gv.꼱꼢());
					this.mainTable = (gv.꾊꾇());
					this.joinTable = (gv.꾊꽴());
					this.secondaryJoinTable = (gv.꼱꼞());
					this.fixedPercentTable = (gv.꾊꾕());
					this.dateColumn = (gv.꾊꽬());
					this.extraColumn = (gv.꾊꽕());
					this.extraSuffix = (gv.꼱꽯());
					return;
				case 2:
					this.tableNames.꽀(gv.꾊꼶());
					this.tableNames.꽒(gv.꾊꼟());
					this.columnSuffix = (gv.꾊꾒());
					this.keySuffix = (gv.꼱꽺());
					this.mainTable = (gv.꾊꽞());
					this.joinTable = (gv.꾊꼧());
					this.secondaryJoinTable = (gv.꼱꾀());
					this.fixedPercentTable = (gv.꾊꽝());
					this.dateColumn = (gv.꾊꼜());
					this.extraColumn = (gv.꾊꽠());
					this.extraSuffix = (gv.꼱꽻());
					return;
				case 3:
					this.tableNames.꽀(gv.꾊꼽());
					this.tableNames.꽒(gv.꾊꼡());
					this.columnSuffix = (gv.꾊꼯());
					this.keySuffix = (gv.꼱꽺());
					this.mainTable = (gv.꾊꼿());
					this.joinTable = (gv.꾊꽔());
					this.secondaryJoinTable = (gv.꼱꾀());
					this.fixedPercentTable = (gv.꾊꽉());
					this.dateColumn = (gv.꾊꼷());
					this.extraColumn = (gv.꾊꽠());
					this.extraSuffix = (gv.꼱꽻());
					return;
			}
		}

		#endregion Métodos
	}

	/**
	 * @brief Classe que armazena os dados da tarefa
	 */
	public class 꼨꽔
	{
		/// <summary>
		/// The four public code slots are filled by 꽀(item) and read by InsertCashBookEntry for
		/// entry types 1 to 4; 꼠꼣 is set and read through the 꽫(long) and 꽀() accessors.
		/// </summary>
		public long 꼠꽐;
		public long 꼠꼾;
		public long 꼠꼩;
		public long 꼠꼘;
		public long 꼠꼣;

		private DateTime closingDate;
		private DateTime interestDate;
		private long legacyRoutineCode;
		private long legacyParameterCode;
		private long externalRoutineCode;
		private long situation;

		/**
		 * @brief Método responsável por atribuir o código da coluna para cada tipo de tarefa interna
		 */
		public void 꽀(꼨꽚 item)
		{
			// Maps item type to slot by index (type minus one). Type 1 goes to 꼠꽐, type 4 to 꼠꼾,
			// type 3 to 꼠꼩 and type 5 to 꼠꼘. Type 2, types above 5 and types below 1 change
			// nothing.
			long type = item.꾅();
			long index = type - 1;
			if (index > 4)
			{
				return;
			}
			switch (index)
			{
				case 0:
					this.꼠꽐 = item.꽫();
					return;
				case 3:
					this.꼠꼾 = item.꽫();
					return;
				case 2:
					this.꼠꼩 = item.꽫();
					return;
				case 4:
					this.꼠꼘 = item.꽫();
					break;
				case 1:
					break;
			}
		}

		#region Setters e Getters

		/**
		* @brief Atribui a data de juros
		*/
		public void 꽀(DateTime value)
		{
			this.interestDate = value;
		}

		/**
		* @brief Atribui a situação da tarefa
		*/
		public void 꽀(long value)
		{
			// Receives the situation that FindPreviousClosing read from the matched row, through
			// the entry method.
			this.situation = value;
		}

		/**
		* @brief Atribui o código do agendamento na agenda
		*/
		public void 꽫(long value)
		{
			// The entry method calls this with 4 when a missed closing is still inside its
			// deadline.
			this.꼠꼣 = value;
		}

		/**
		* @brief Retorna o código da agenda na agenda
		*/
		public long 꽀()
		{
			return this.꼠꼣;
		}

		/**
		* @brief Atribui a data de fechamento
		*/
		public void 꽫(DateTime value)
		{
			// Receives the closing date of the matched row, not the event date, because
			// FindPreviousClosing replaces it first.
			this.closingDate = value;
		}

		/**
		* @brief Retorna a data de juros
		*/
		public DateTime 꽫()
		{
			return this.interestDate;
		}

		public long 꼻()
		{
			return this.situation;
		}

		public DateTime 꼨()
		{
			return this.closingDate;
		}

		/**
		* @brief Atribui o código da rotina legada
		*/
		public void 꼻(long pCoRt)
		{
			this.legacyRoutineCode = pCoRt;
		}

		/**
		* @brief Retorna o código da rotina legada
		*/
		public long 꽒()
		{
			return this.legacyRoutineCode;
		}

		/**
		* @brief Atribui o código do parâmetro da rotina legada
		*/
		public void 꼨(long pCoPm)
		{
			this.legacyParameterCode = pCoPm;
		}

		/**
		* @brief Retorna o código do parâmetro da rotina legada
		*/
		public long 꾈()
		{
			return this.legacyParameterCode;
		}

		/**
		* @brief Atribui o código da rotina externa
		*/
		public void 꽒(long pCoRE)
		{
			this.externalRoutineCode = pCoRE;
		}

		/**
		* @brief Retorna o código da rotina externa
		*/
		public long 꽷()
		{
			return this.externalRoutineCode;
		}

		#endregion Setters e Getters
	}
}
