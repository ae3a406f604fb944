/*
 * Works through the send queue of one execution group. ProcessSendQueue runs queue action 1 and
 * then action 2. For each action, ProcessActionQueue builds a query with BuildQueueQuery, loads
 * the queued rows through Conexao and sends each row to the initial-load, insert or delete handler
 * according to its action type. It then turns the handler's result into a row status and writes
 * the DataSet back before moving to the next row. The loop ends early on a wait-for-next-cycle
 * result or when the run is stopped or flagged with an error.
 */
namespace 꽇 {
	
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
	using ConexoesDBODBC.Util;
	using global::atendimento.Enums;


	public class GrupoExecucaoFilaEnvio : 꽷.ThreadEnvioFilaTransferencia {

		/// <summary>
		/// This is the core function that processes all the data in the send table
		/// </summary>
		protected override GeneralReturns ProcessarFila() {
			
			GeneralReturns by;
			
			// Any group type other than send throws, so this class only serves send groups.
			if (Argumento.TipoGrupoExecucao() == ExecutionGroupType.send) {
				by = ProcessSendQueue();
			} else {
				throw new NotSupportedException();
			}
			
			return by;
		}
		
		/// <summary>
		/// get all the data that is eligible for processing from send
		/// </summary>
		private GeneralReturns ProcessSendQueue() {
			
			GeneralReturns by = this.ProcessActionQueue(1);
			
			// Action 2 runs only when action 1 ends in Success; any other result from action 1 is
			// returned as it is.
			if (by == GeneralReturns.Success) {
				by = this.ProcessActionQueue(2);
			}
			return by;
		}
		
		protected virtual GeneralReturns ProcessActionQueue(int Action) {
			
			GeneralReturns by;
			string BaseStatement;
			Boolean Exit = false;

			AguardarSleep = true;
			by = GeneralReturns.Success;
			
			꽀.DadosTabelaServico TransferTable;
			꽷.DadosAcaoOnvioServico DataTransferModel;
			// Starts at 300 and is replaced only through ProcessInsert's out parameter, so for
			// other action types it keeps the value from an earlier insert row, or 300.
			int MinMinutesBetweeAttempts = 300;

			base.AlteraIsolationLevel(SybaseIsolationLevel.ReadCommitted);
			// Null statuses make BuildQueueQuery filter on a single default ActionStatus (integer
			// value 0), with the order clause taken from a.gv instead of the parameter default.
			BaseStatement = this.BuildQueueQuery(Action, null, a.gv.꽶꼡());

			ODBCManager ODBCManager = new ODBCManager() { CommandModel = BaseStatement, TableName = a.gv.꽹꾌() };
			
			using (DataSet Queue = Conexao.GetDataSet(ODBCManager)) {
				
				// The queue is read under ReadCommitted; per-row processing and write-back then
				// run under ReadUncommitted.
				base.AlteraIsolationLevel(SybaseIsolationLevel.ReadUncommitted);
				using (DataTable QueueTable = Queue.Tables[a.gv.꽹꾌()]) {
				
					foreach (DataRow DataRow in QueueTable.Rows) {
						DataTransferModel = this.CriarAcao(DataRow);
						DataTransferModel.DefinirPermiteReenvio(false);
						LogGeral.DefinirCodigoAcao(((꽀.DadosAcaoServico)DataTransferModel).CodigoAcao());
						LogGeral.DefinirGrupo(((꽀.DadosAcaoServico)DataTransferModel).Tabela().Grupo());
						LogGeral.DefinirTabela(((꽀.DadosAcaoServico)DataTransferModel).Tabela().Tabela());
						DataTransferModel.DefinirFiltro(this.GetActionLabel(Action) + a.gv.꽶꼯() + ((꽀.DadosAcaoServico)DataTransferModel).CodigoAcao());
						// The column must hold a value that Convert.ToInt32 accepts, or the cast
						// to TransferTables fails for the row.
						TransferTable = base.GetDadosTabela((TransferTables)Convert.ToInt32(DataRow[a.gv.꽫꽩()]));

						// InitialLoad and DeleteLoadOrQueryKeys share one path; any other action
						// type becomes Error, so the row is marked Error and logged.
						switch (((꽀.DadosAcaoServico)DataTransferModel).TipoAcao()) {
							case ActionType.InitialLoad:
							case ActionType.DeleteLoadOrQueryKeys:
								by = this.ProcessInitialLoad(DataTransferModel);
								break;
							case ActionType.Insert:
								by = this.ProcessInsert(DataTransferModel, out MinMinutesBetweeAttempts);
								break;
							case ActionType.Delete:
								by = this.ProcessDelete(DataTransferModel);
								break;
							default:
								by = GeneralReturns.Error;
								break;
						}

						switch (by) {

							case GeneralReturns.InvalidLogin:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Pending;
								break;

							case GeneralReturns.AbortRequest:
							case GeneralReturns.CancelProcessingWaitNextCycle:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Pending;
								usarTempoEsperaRetorno = true;
								tempoEsperaRetorno = MinMinutesBetweeAttempts;
								DataRow[a.gv.꽫꽦()] = ((꽀.DadosAcaoServico)DataTransferModel).Tentativas();

								// From 10 attempts on, the result of RegistrarErroAcao replaces
								// by, so the loop continues to the next row unless that result is
								// a cancel.
								if (((꽀.DadosAcaoServico)DataTransferModel).Tentativas() >= 10L) {
									by = this.RegistrarErroAcao(DataRow, DataTransferModel);
								}

								break;

							case GeneralReturns.RateLimitExceeded:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Pending;
								// A rate-limit result keeps the row pending and is turned into a
								// cancel, which stops the loop once this row has been saved.
								DataTransferModel.DefinirFiltro(global::꽫.GarveLiaCircuitBreaker.GarveLiaApiIdleErrorMessage());
								by = GeneralReturns.CancelProcessingWaitNextCycle;
								break;

							// ProcessDelete returns this when there is no endpoint, so such
							// deletes close as Success.
							case GeneralReturns.RecordNotFound:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Success;
								break;
							case GeneralReturns.Success:
								DataRow[a.gv.꽫꽍()] = (((꽀.DadosAcaoServico)DataTransferModel).TipoAcao() == ActionType.Insert) ? ActionStatus.PendingQuery : ActionStatus.Success;

								ActionStatus DataStatus;

								// An insert with no next-query time or with an empty operation
								// location falls back from PendingQuery to Pending. For example,
								// an insert that succeeds with an empty OperationLocation is saved
								// as Pending.
								if (Enum.TryParse(DataRow[a.gv.꽫꽍()].ToString(), out DataStatus) && DataStatus == ActionStatus.PendingQuery && (!DataTransferModel.DataHoraProximaConsultaOperation().HasValue || String.IsNullOrEmpty(DataTransferModel.OperationLocation()))) {
									DataRow[a.gv.꽫꽍()] = ActionStatus.Pending;
								}
								break;
							case GeneralReturns.Error:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Error;
								base.GravarLogErro(DataTransferModel);
								break;
							default:
								DataRow[a.gv.꽫꽍()] = ActionStatus.Error;
								((꽀.DadosAcaoServico)DataTransferModel).DefinirErro(a.gv.꽶꽯());
								base.GravarLogErro(DataTransferModel);
								break;
						}

						this.AtualizarLinhaAcao(DataRow, DataTransferModel);

						try {
							// The whole DataSet is written after every row, so each row's status
							// is stored before the next row starts; on failure only by and the
							// filter change, and the loop goes on.
							Conexao.UpdateDataSet(Queue, ODBCManager, false);
						} catch (Exception e) {
							DataTransferModel.DefinirFiltro(this.GetActionLabel(Action) + a.gv.꽶꽻() + e.Message);
							by = GeneralReturns.Error;
						}

						TransferTable.Log.DefinirCodigoAcao(0L);
						// Stop and error flags are checked after each row, never partway through
						// one.
						Exit = (Argumento.Parado() || Argumento.IntegracaoComErro());

						if (by == GeneralReturns.CancelProcessingWaitNextCycle || Exit) {
							break;
						}
					}
				}
			}
			
			// Returns the last processed row's result, or Success when the queue was empty.
			return by;
		}
		
		protected virtual GeneralReturns ProcessInitialLoad(꽷.DadosAcaoOnvioServico Data2Process) {
			
			// Builds a new initial-load action for each row, sharing this thread's connection and
			// general log.
			꽷.AcaoCargaInicialOnvioServico frDataBase = new 꽷.AcaoCargaInicialOnvioServico() { Conexao = Conexao };
			
			frDataBase.DefinirLog(LogGeral);
			return frDataBase.Executar((꽀.DadosAcaoServico)Data2Process);
		}
		
		protected virtual GeneralReturns ProcessInsert(꽷.DadosAcaoOnvioServico Data2Process, out int MinMinutes2NextAttempt) {
			
			꽋.RequisicaoOperacaoEnvio frProcessaEnvioInserir = new 꽋.RequisicaoOperacaoEnvio(usarSessaoCompartilhada, Data2Process, Conexao, ControleStatusGrupo, LogGeral, Argumento) {
			};

			// The request supplies the minutes to wait before the next attempt through the out
			// parameter.
			return frProcessaEnvioInserir.꽀(out MinMinutes2NextAttempt);
		}

		protected virtual GeneralReturns ProcessDelete(꽷.DadosAcaoOnvioServico Data2Process) {
			
			GeneralReturns by = GeneralReturns.Error;

			// An empty endpoint skips the remote request.
			if (String.IsNullOrEmpty(Data2Process.EndPoint())) {
				by = GeneralReturns.RecordNotFound;
			} else {
				꽋.RequisicaoOperacaoExclusao frProcessaDelete = new 꽋.RequisicaoOperacaoExclusao(usarSessaoCompartilhada, Data2Process, Conexao, ControleStatusGrupo, LogGeral, Argumento);
				by = frProcessaDelete.꽇();
			}

			return by;
		}
		
		#region aux
		private string GetActionLabel(int Action) {
			
			// Actions other than 1, 2 and 3 keep this default label.
			string by = a.gv.꽵();

			switch (Action) {
				case 1:
					by = a.gv.꽶꼿();
					break;
				case 2:
					by = a.gv.꽶꽔();
					break;
				case 3:
					by = a.gv.꽶꽉();
					break;
			}

			return by;

		}
		/// <summary>
		/// Builds the query that selects the queue entries
		/// </summary>
		/// <param name="Action">parameter to identify the action</param>
		/// <param name="ActionStatus">optional parameter to select according to the status</param>
		/// <returns>return the querystring</returns>
		protected string BuildQueueQuery(int Action, ActionStatus[] ActionStatus = null, string OrderClausure = " ORDER BY ORDEM, ORIGEM_ACAO DESC, CODIGO") {
			
			System.Text.StringBuilder QueryStatement = new StringBuilder();
			string ACAO, ACAO_Value, ACAO_Key;
			List<String> tempList = new List<String>();

			// For actions other than 1 and 2, ACAO_Key and ACAO keep the a.gv.꽵() value and
			// OrderClausure goes unused.
			ACAO = a.gv.꽵();
			ACAO_Value = this.GetListaCodigosTabela();
			ACAO_Key = a.gv.꽵();
			
			if (ActionStatus == null)
				ActionStatus = new ActionStatus[1];
			
			switch (Action) {
				case 1:
					// Adding the integer 4 to a string appends the character "4".
					ACAO_Key = a.gv.꽶꼷() + 4;
					ACAO = OrderClausure;
					break;
				case 2:
					ACAO_Key = a.gv.꽶꼼() + 4;
					ACAO = OrderClausure;
					break;
			}
			
			// Statuses enter the query as their integer values joined by the a.gv separator. A
			// null array yields the single value "0".
			foreach (ActionStatus StatusEnum in ActionStatus) {
				tempList.Add(((int)StatusEnum).ToString());
			}

			string StatusValue = string.Join(a.gv.꽎(), tempList.ToArray());

			QueryStatement.Append(a.gv.꽶꽚());
			QueryStatement.Append(a.gv.꽶꼪());
			QueryStatement.Append(a.gv.꽾꽏());
			QueryStatement.Append(a.gv.꽶꽓() + StatusValue + a.gv.꾈꽎());
			QueryStatement.Append(a.gv.꽶꽨() + ACAO_Value + a.gv.꼻꽴());
			QueryStatement.Append(ACAO_Key);
			QueryStatement.Append(ACAO);
			
			return QueryStatement.ToString();
		}
		#endregion
	}
}
