/*
 * Runs one processing cycle of an integration group on a worker thread and then waits before the
 * next cycle. NucleoProcessoThread checks that the thread may log in, the version and the login.
 * It then reads the group status and sends queued action rows through ExecutarLinhasAcoes, or
 * pulls receive tables through ExecutarAcoesRecebimento. Each send row becomes a DadosAcaoServico
 * and passes the 꽀 gate. It is then run by the one shared ProcessarAcao instance, and its new
 * status is written back by TrataRetornoClausula and saved one row at a time. Row handlers clear
 * the inherited AguardarSleep flag so the next wait is skipped. Inicializa wires the connection,
 * notifier and router into that shared processor and client, and the processing paths rely on that
 * wiring.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using System.Xml;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;

namespace 				꽷
{
	/// <summary>
	/// Worker built on ThreadAcaoBase. Its Argumento, Conexao, ControleStatusGrupo, LogGeral and
	/// AguardarSleep come from the base, and the overridden NucleoProcessoThread, Aguardar,
	/// AguardarQuandoMono and Inicializa hooks fill in this group's behaviour.
	/// </summary>
	public class 			IntegrationWorker : 꽫.ThreadAcaoBase
	{
		/// <summary>
		/// Notifier created in Inicializa with the connection, group status and log; RealizaLogin
		/// hands it to the service client, and NotifyGarvelia triggers it after a send pass.
		/// </summary>
		private 				꽫.꽫꽢						destinationNotifier									;
		/// <summary>
		/// Request router built in Inicializa and given to the shared action processor as its
		/// Roteador.
		/// </summary>
		private 				꽀.RoteadorSolicitacoes					companyHelper							;
		/// <summary>
		/// Single action processor shared by every row and table this worker handles; its Log and
		/// Acao are overwritten before each row, so rows are processed strictly one after another.
		/// </summary>
		private 				꽀.ProcessarAcaoServico							eventProcessor							;
		/// <summary>
		/// Service client created in the constructor; RealizaLogin attaches the log, connection and
		/// notifier to it each time it is called.
		/// </summary>
		private 				RequisicaoOnvioServico 					serviceClient								;

		/// <summary>
		/// Accessor pair for the shared action processor; subclasses can swap the instance through
		/// DefinirProcessarAcao, but the swap must happen before Inicializa wires it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected 				꽀.ProcessarAcaoServico 				ProcessarAcao()							{ return eventProcessor;  }
		[System.Runtime.CompilerServices.SpecialName]
		protected 				void 				DefinirProcessarAcao(꽀.ProcessarAcaoServico 		 	 			value)	{ eventProcessor= value; }

		/// <summary>
		/// Accessor pair for the service client; Inicializa also hands this same instance to the
		/// action processor, so both use one client.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected 				RequisicaoOnvioServico   		 	 	ClienteServico()							{ return serviceClient;  }
		[System.Runtime.CompilerServices.SpecialName]
		protected 				void 			    	 		DefinirClienteServico(RequisicaoOnvioServico 				value)	{ serviceClient= value; }
		
		/// <summary>
		/// Per-worker action tracker: each send row starts tracking before it is processed, stores
		/// the trace as its error text, and TrataRetornoClausula ends tracking with the row's
		/// company code.
		/// </summary>
		protected 			꽀.RastreioAcoes RastreioAcoes 						= 		new 꽀.RastreioAcoes (); 

		/// <summary>
		/// Creates the processor and client only; their connection and status wiring waits for
		/// Inicializa, where the base connection is available.
		/// </summary>
		public 					IntegrationWorker 				(								)
		{
			this.DefinirProcessarAcao( new 꽀.ProcessarAcaoServico() 					);
			this.DefinirClienteServico( new RequisicaoOnvioServico(	) 		);
		}

		/// <summary>
		/// One cycle: optional company settings sync, then thread, version and login checks in that
		/// order, then the send or receive pass, then the wait chosen from the result. Any failed
		/// check falls back to the base wait and returns Success, because result is not changed on
		/// those paths.
		/// </summary>
		protected 			override 	atendimento.Enums.GeneralReturns NucleoProcessoThread					()
		{
			atendimento.Enums.GeneralReturns				result							= atendimento.Enums.GeneralReturns.Success					;

			try
			{
				// Evaluated before the settings sync, but the sync below runs whether or not this
				// check passes.
				bool canRun = VerificaThreadPodeLogar();
				// The sync runs only for the Global group, and only while the two RH flags read by
				// AreRhSettingsEnabled are not both true.
				if (Argumento.GrupoExecucao() == atendimento.Enums.ExecutionGroup.Global && (AreRhSettingsEnabled() == false))
					SynchronizeCompanySettings();

				if (canRun)
				{
					if (base.VerificaVersaoCorreta() == true)
					{

						if (this.RealizaLogin() == true)
						{
							// A group already in error is marked WithError and yields Error
							// without processing any rows.
							if (ControleStatusGrupo.GrupoPossuiErro() == false)
							{
								// When the group waits for a resend, nothing is processed; result
								// stays Success, so the wait below takes the normal Aguardar path.
								if (ControleStatusGrupo.GrupoAguardaReenvio() == false)
								{
									// Status is set to Started before any row is handled, and the
									// wait methods set it again on their own.
									ControleStatusGrupo.AtualizarStatusGrupo	(atendimento.Enums.ExecutionGroupStatus.Started	);
									// Send groups drain the queue rows; every other group type
									// runs the receive pass over ListaTabelas.
									if (Argumento.TipoGrupoExecucao() == atendimento.Enums.ExecutionGroupType.send)
									{
										result = ExecutarLinhasAcoes();
									}
									else
									{
										result = ExecutarAcoesRecebimento()							;
									}
								}
							}
							else
							{
								// Error here comes from group state alone; the wait logic below
								// then decides between Aguardar and AguardarAjusteErro as for a
								// row error.
								ControleStatusGrupo.AtualizarStatusGrupo	(	atendimento.Enums.ExecutionGroupStatus	.WithError)	;
								result						= atendimento.Enums.GeneralReturns.Error							;
							}
					
							// Retries and aborts go through the blocked-group wait rather than the
							// normal sleep unless the group is receiving and neither the Garvelia
							// nor the migration error case applies.
							if (!Argumento.ControleFalha())
							{
								// These two flags only matter for receive groups: they stop an
								// Error in a receive group from taking the normal sleep.
								bool garveliaError = (Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia && result == atendimento.Enums.GeneralReturns.Error);
								bool migrationError = (Argumento.GrupoExecucao() == atendimento.Enums.ExecutionGroup.OnvioMigrationSync && result == atendimento.Enums.GeneralReturns.Error);
								
								// RetornoDeveAbortarAcoes counts Error and the abort results, so
								// those also reach Aguardar. AguardarAjusteErro is reached only by
								// other results, such as RetryRequest or None from a send group,
								// or by an Error in a receive group when the Garvelia or migration
								// flag is set. In that last case the abort check still applies.
								if (result == atendimento.Enums.GeneralReturns.Success ||
									result == atendimento.Enums.GeneralReturns.Warning ||
									((Argumento.TipoGrupoExecucao() == atendimento.Enums.ExecutionGroupType.receivement) && garveliaError == false && migrationError == false) ||
									this.RetornoDeveAbortarAcoes(result) == true)
								{
									this.Aguardar();
								}
								else
								{
									AguardarAjusteErro();
								}
							}
							else
							{
								// In failure-control mode no wait happens here; the current
								// AguardarSleep value is handed to DefinirIntegracaoNotificada
								// instead.
								Argumento.DefinirIntegracaoNotificada(	AguardarSleep)		;
							}
						}
						else
						{
							// Login failed, for example while a DorleVex session still needs
							// renewal, so the base wait runs and the cycle returns Success.
							base.VerificacaoAguardarNucleoProcessoThread();
						}
					}
					else
					{
						base.VerificacaoAguardarNucleoProcessoThread();
					}
				}
				else
				{
					base.VerificacaoAguardarNucleoProcessoThread();
				}
			}
			catch(OdbcException hErro)
			{
  				// Only this native ODBC error code on the first error entry is absorbed: it is
  				// logged, the base wait runs and the cycle returns Error. Any other ODBC error is
  				// rethrown with its stack kept.
  				if (hErro.Errors[0].NativeError == -306)
 				{
 					result = atendimento.Enums.GeneralReturns.Error;
 					base.GravarLog(a.gv.꽹꾒() + hErro.Message);
 					base.VerificacaoAguardarNucleoProcessoThread();
 				}
   				else 
				{
					throw;
				}
				
			}
			
			return result;
		}

		/// <summary>
		/// Wires the service client to the connection and notifier, then prepares it for the
		/// destination. Garvelia and AuditorAsis return true before preparation because they need
		/// none.
		/// </summary>
		protected	virtual		bool 								 RealizaLogin()		
		{ 
			bool 						ok					= false						;

			// The log, connection and notifier are reattached on every call, so a login from
			// SynchronizeCompanySettings and one from the main cycle use the same wiring.
			ClienteServico().꽀(LogGeral)						;
			((꽫.ClienteRestIntegracaoBase)ClienteServico()).꽀(Conexao);
			ClienteServico().DefinirNotificador(destinationNotifier)						;

			// These two destinations return before DefinirDestino and GarantirSessao, so their
			// client never has a destination or session prepared here.
			if (Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia)
			{
				return true;
			}

			if (Argumento.TipoDestino() == atendimento.Enums.DestinationType.AuditorAsis)
			{
				return true;
			}

			ClienteServico().DefinirDestino(Argumento.TipoDestino() ,false)			;


			// When a session renewal is pending for DorleVex, an error entry with the held-back
			// reason is written before the session is ensured.
			if ((	global::꽀.EstadoProcesso.SessaoRenovar()				) && 
				(	Argumento.TipoDestino() == atendimento.Enums.DestinationType.DorleVex	))		
			{
				global::꽀.EventLogServico
					.IncluirLogFisicoErro(a.gv.꼚꽛() + global::꽀.EstadoProcesso.MotivoEnvioRetido(), 
					    Thread.CurrentThread.Name,
					    a.gv.꽷꽲(),
					    3,
					    a.gv.꽵())			;
			}
			ClienteServico().GarantirSessao()							;
			// Checked again after GarantirSessao: if renewal is still pending for DorleVex the
			// login counts as failed, and any other destination counts as logged in.
			if ((	global::꽀.EstadoProcesso.SessaoRenovar()				) && 
				(	Argumento.TipoDestino() == atendimento.Enums.DestinationType.DorleVex	))		
			{
				ok								= false						;
			}
			else
			{
				ok								= true						;
			}

			return ok          								;
		}
		
		/// <summary>
		/// Processes the queue rows tied to one parent action handle, and is called from
		/// ExecutarLinhasAcoes when a Delete action is reached. The row loop works like the main
		/// pass, but the filter also carries the handle, TrataRetornoClausula gets true to choose
		/// its log text, and no notification is sent.
		/// </summary>
		protected	virtual		atendimento.Enums.GeneralReturns	ExecutarLinhasAcoesLimitadas(long	angViewRecordHandle		 			, string						angEmpresaName		    				)
		{
			atendimento.Enums.GeneralReturns 			result							= atendimento.Enums.GeneralReturns.Success		    				;
			string										sqlComand						= a.gv.꽵()						;
			string 										sEmpDataCor						= a.gv.꽵()						;
			bool 	 									bProcTmp 						= false				    				;

			// Code list of the tables this worker handles, placed into the query text below.
			sEmpDataCor					= base.GetListaCodigosTabela()						;


			// The query is built by string concatenation; the literal 0 is appended as the
			// character "0" and the handle and name as their text.
			sqlComand					= a.gv.꽹꾁() + 0 
											 + a.gv.꽹꼭()
								  			 + sEmpDataCor
								  			 + a.gv.꽹꼛()
											 + angViewRecordHandle
											 + a.gv.꽏꾑()
											 + angEmpresaName;
		
			// The rows are read under ReadCommitted, and the level is lowered to ReadUncommitted
			// only after the DataSet is filled, for the per-row processing.
			base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadCommitted);

			ODBCManager									oODBCManager							= new ODBCManager()			;
			oODBCManager.CommandModel	               		= sqlComand								    				;
			oODBCManager.TableName						= a.gv.꽹꼸()				                	;
			using (DataSet                              ds                                      = Conexao.GetDataSet(oODBCManager))
			{
				using (DataTable ctbQueue                   = ds.Tables[a.gv.꽹꼸()])
				{
					base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadUncommitted);

					
					foreach (DataRow								EachRow								in ctbQueue.Rows							)
					{
						꽀.DadosAcaoServico							rInvoiceEventsData						= new 꽀.DadosAcaoServico	()					;	
						// The table column is converted to TransferTables to look up that table's
						// settings and log; every later field of the action comes from the same
						// row.
						꽀.DadosTabelaServico							rBasicData								= base.GetDadosTabela((atendimento.Enums.TransferTables)Convert.ToInt32(EachRow[a.gv.꽫꽩()]));

						rInvoiceEventsData.DefinirTabela(					rBasicData												);
						rInvoiceEventsData.DefinirClausula(					EachRow[a.gv.꽫꾃()].ToString()								);
						rInvoiceEventsData.DefinirTipoAcao(					(atendimento.Enums.ActionType)Convert.ToInt64(EachRow[a.gv.꽫꼠()]));
						rInvoiceEventsData.DefinirCodigoTabela(					Convert.ToInt64(EachRow[a.gv.꾔()])							);
						rInvoiceEventsData.DefinirCodigoEmpresa(       							Convert.ToInt64(EachRow[a.gv.꽷()])							);
						rInvoiceEventsData.DefinirSequencialEnvio(     							Convert.ToInt64(EachRow[a.gv.꽫꽃()])							);
						rInvoiceEventsData.DefinirSequencialRecebimento(   Convert.ToInt64(EachRow[a.gv.꽫꽮()])							);
						// Attempts are the stored count plus one, so a row stored with 9 attempts
						// is handled as attempt 10 and reaches the limit check below.
						rInvoiceEventsData.DefinirTentativas(       Convert.ToInt64(EachRow[a.gv.꽫꽦()]) + 1						);
						rInvoiceEventsData.DefinirCodigoAcao(		Convert.ToInt64(EachRow[a.gv.꽫꽼()])		  );
						rInvoiceEventsData.DefinirFiltro(		a.gv.꽹꾆()
																+ EachRow[a.gv.꽫꾃()].ToString()
																+ a.gv.꽹꽁()
																+ angViewRecordHandle.ToString()				);

						// Tracking starts with the action type, and its current trace becomes the
						// action's error text before processing.
						RastreioAcoes.IniciarRastreio(rInvoiceEventsData.TipoAcao());

						rInvoiceEventsData.DefinirErro(RastreioAcoes.Rastreio());

						// The company code is copied into another column of the row, so the save
						// below writes it back along with the status.
						EachRow[a.gv.꽹꽳()]							= rInvoiceEventsData.CodigoEmpresa();

						// The shared processor is pointed at this row's log and action before
						// processing, which replaces whatever the previous row left there.
						ProcessarAcao().Log						= rBasicData.Log			;
						ProcessarAcao()			.Acao							= rInvoiceEventsData	;

						// Rows the gate rejects are not sent: the filter is rewritten, a
						// status-related column is set to 0 and the result counts as Success, so
						// the loop goes on.
						if (this.꽀(rInvoiceEventsData))
						{
							result						= ProcessarAcao().ProcessarLinhaAcao(Argumento.TipoDestino())			;
						}
						else
						{
							rInvoiceEventsData.DefinirFiltro(	a.gv.꽹꽛()
																 + EachRow[a.gv.꽫꾃()].ToString()
																 + a.gv.꽹꽑()						);

							EachRow[a.gv.꽫꽎()]			= 0							;	
							result						= atendimento.Enums.GeneralReturns.Success									;
						}   

						// AbortRequestDontVerifyRetry leaves the row untouched. AbortRequest only
						// stores the new attempt count. Every other result goes through
						// TrataRetornoClausula.
						if (result != atendimento.Enums.GeneralReturns.AbortRequestDontVerifyRetry)
						{
							if (result == atendimento.Enums.GeneralReturns.AbortRequest)
							{
								EachRow[a.gv.꽫꽦 ()] = rInvoiceEventsData.Tentativas ();
								// At 10 or more attempts the row becomes a Warning or an Error
								// through InsereAvisoErroNumeroTentativas, and an Error then ends
								// the loop.
								if (rInvoiceEventsData.Tentativas() >= 10)
									result = this.InsereAvisoErroNumeroTentativas (EachRow, rInvoiceEventsData);
							}
							else
							{
								// Parado is read after each handled row, so a stop request ends
								// the loop once this row is saved.
								this.TrataRetornoClausula(result, EachRow, rInvoiceEventsData, rBasicData, true);
								bProcTmp = Argumento.Parado();
							}
						}

						try
						{
							// Each row is saved right after it is handled, so rows done before a
							// break keep their new status.
							Conexao.UpdateDataSet(ds, oODBCManager, false);
						}
						catch
						{
							// A failed save is not rethrown; it only stops the loop, and result
							// keeps the row's value.
							bProcTmp = true;
						}

						// The table log's thread id is reset to 0 after each row.
						rBasicData.Log.DefinirIdThread				(0									);
						// Stops at the first Error, at any result RetornoDeveAbortarAcoes counts,
						// at a stop request or at a failed save, so the returned value is the last
						// row's result.
						if (result == atendimento.Enums.GeneralReturns.Error ||
							this.RetornoDeveAbortarAcoes(result) == true ||
							bProcTmp)
							break;
					}
				}
			}

			// For Garvelia an Error result is reported as Success, because those rows were put
			// back to Pending by the status writer.
			if (result == atendimento.Enums.GeneralReturns.Error && Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia)
				result = atendimento.Enums.GeneralReturns.Success;

			return result;
		}


		/// <summary>
		/// Runs two send passes with two different name filters; the second runs only if the first
		/// returned Success, otherwise the first pass's result is returned.
		/// </summary>
		protected	virtual 	atendimento.Enums.GeneralReturns ExecutarLinhasAcoes()
		{
			atendimento.Enums.GeneralReturns 			result							= atendimento.Enums.GeneralReturns.Success		    							;

			// Example: if the first pass returns Warning, the second pass is skipped and Warning
			// goes back to the cycle.
			if (this.ExecutarLinhasAcoes(a.gv.꽹꽂()) == atendimento.Enums.GeneralReturns.Success)
			{
				result									= this.ExecutarLinhasAcoes(a.gv.꽹꾄())				    							;
			}

			return										result															;
		}

		/// <summary>
		/// Main send pass: reads the pending queue rows for this worker's tables, optionally
		/// filtered by name, and processes them one at a time until one of them ends the loop. It
		/// returns the last row's result, or Success when no row was read.
		/// </summary>
		protected	virtual 	atendimento.Enums.GeneralReturns ExecutarLinhasAcoes(	string 				angEmpresaName		    				)
		{
			atendimento.Enums.GeneralReturns 			result							= atendimento.Enums.GeneralReturns.Success		    				;
			long loopcontador = 0;

			System.Text.StringBuilder loStrBld = new System.Text.StringBuilder();
			string				sqlComand												= a.gv.꽵()						;
			string						  				sEmpDataCor													= a.gv.꽵()					;
			bool				bProcTmp																		= false							;
			
			sEmpDataCor					= base.GetListaCodigosTabela()						;

			// Re-armed at the start of every pass; row handlers may clear it so the next Aguardar
			// returns without sleeping.
			AguardarSleep = true;
			// Failure-control mode starts the query with a different prefix from normal mode.
			if (Argumento.ControleFalha())
			{

				loStrBld.Append(a.gv.꽹꼬());
			}
			else
			{
				loStrBld.Append(a.gv.꽹꽭());
			}
			
			loStrBld.Append(a.gv.꽹꽱() 
							+ 0 
							+ a.gv.꽹꼭()
							+ sEmpDataCor
							+ a.gv.꽹꾖());	
		
			// The name filter is appended only when the name differs from the default value, so
			// that value reads all names.
			if (angEmpresaName != a.gv.꽵())
				loStrBld.Append(a.gv.꼻꾕()
								+ angEmpresaName
								+ a.gv.꽹꾎());
								
			sqlComand = loStrBld.ToString();

			base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadCommitted);

			ODBCManager									oODBCManager							= new ODBCManager()			;
			oODBCManager.CommandModel	               		= sqlComand								    				;
			oODBCManager.TableName						= a.gv.꽹꾌()				                	;
			using (DataSet                              ds                                      = Conexao.GetDataSet(oODBCManager))
			{
				using (DataTable ctbQueue                   = ds.Tables[a.gv.꽹꾌()])
				{
					base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadUncommitted);

					
					foreach (DataRow								EachRow								in ctbQueue.Rows							)
					{
						꽀.DadosAcaoServico							rInvoiceEventsData						= new 꽀.DadosAcaoServico	()					;	
						꽀.DadosTabelaServico							rBasicData								= base.GetDadosTabela((atendimento.Enums.TransferTables)Convert.ToInt32(EachRow[a.gv.꽫꽩()]));
						
						// In failure-control mode a pending priority table stops the pass at this
						// row without handling it, and result keeps its current value.
						if (!this.CanProcessBasicData(rBasicData))
							break;

						rInvoiceEventsData.DefinirTabela(					rBasicData												);
						rInvoiceEventsData.DefinirClausula(					EachRow[a.gv.꽫꾃()].ToString()								);
						rInvoiceEventsData.DefinirTipoAcao(					(atendimento.Enums.ActionType)Convert.ToInt64(EachRow[a.gv.꽫꼠()]));
						rInvoiceEventsData.DefinirCodigoTabela(					Convert.ToInt64(EachRow[a.gv.꾔()])							);
						rInvoiceEventsData.DefinirCodigoEmpresa(       							Convert.ToInt64(EachRow[a.gv.꽷()])							);
						rInvoiceEventsData.DefinirSequencialEnvio(     							Convert.ToInt64(EachRow[a.gv.꽫꽃()])							);
						rInvoiceEventsData.DefinirSequencialRecebimento(   Convert.ToInt64(EachRow[a.gv.꽫꽮()])							);
						rInvoiceEventsData.DefinirTentativas(       Convert.ToInt64(EachRow[a.gv.꽫꽦()]) + 1						);
						rInvoiceEventsData.DefinirCodigoAcao(		Convert.ToInt64(EachRow[a.gv.꽫꽼()]) );
				 
						// A Delete action hands over to the limited pass for its action code and
						// ends this pass. The Delete row itself is not changed or saved here.
						if (rInvoiceEventsData.TipoAcao() == atendimento.Enums.ActionType.Delete)
						{
							result = this.ExecutarLinhasAcoesLimitadas(rInvoiceEventsData.CodigoAcao(), a.gv.꾔());
							if (result != atendimento.Enums.GeneralReturns.Success)
								break;

							// After a successful limited pass the next wait is skipped, so the
							// queue is read again right away.
							AguardarSleep = false;
							break;
						}

						rInvoiceEventsData.DefinirFiltro(		     a.gv.꽹꼤()
																+ EachRow[a.gv.꽫꾃()].ToString()									);

						RastreioAcoes.IniciarRastreio(rInvoiceEventsData.TipoAcao());

						rInvoiceEventsData.DefinirErro(RastreioAcoes.Rastreio());
						
						// Same copy of the company code into the row as in the limited pass, so it
						// is saved with the status.
						EachRow[a.gv.꽹꽳()]							= rInvoiceEventsData.CodigoEmpresa();

						ProcessarAcao().Log					= rBasicData.Log			;
						ProcessarAcao()			.Acao							= rInvoiceEventsData	;
						
						// The gate is the single-argument 꽀 below; only rows it accepts are sent
						// to ProcessarLinhaAcao for the current destination.
						if (this.꽀(rInvoiceEventsData))
						{
							result						= ProcessarAcao().ProcessarLinhaAcao(Argumento.TipoDestino()			);
						}
						else
						{
							rInvoiceEventsData.DefinirFiltro(	a.gv.꽹꽙() 
													 + EachRow[a.gv.꽫꾃()].ToString()
														 	+ a.gv.꽹꽑()						);

							EachRow[a.gv.꽫꽎()]			= 0							;	
							result						= atendimento.Enums.GeneralReturns.Success									;
						}    

						if (result != atendimento.Enums.GeneralReturns.AbortRequestDontVerifyRetry)
						{
							if (result == atendimento.Enums.GeneralReturns.AbortRequest)
							{
								EachRow[a.gv.꽫꽦()] 					= rInvoiceEventsData.Tentativas ();
								if (rInvoiceEventsData.Tentativas() >= 10)
									result = this.InsereAvisoErroNumeroTentativas(EachRow, rInvoiceEventsData);
							}
							else
							{
								// false selects the second log text for an Error result, and the
								// counter below counts only rows that reached
								// TrataRetornoClausula.
								this.TrataRetornoClausula(result, EachRow, rInvoiceEventsData, rBasicData, false);
								// Counts rows handed to the status writer so Garvelia is notified
								// only when at least one row was handled.
								loopcontador++;
								bProcTmp = Argumento.Parado();
							}
						}

						try
						{
							// Same save-per-row rule as the limited pass: a failed save ends the
							// loop without an exception.
							Conexao.UpdateDataSet(ds, oODBCManager, false);
						}
						catch
						{
							bProcTmp = true;
						}

						rBasicData.Log.DefinirIdThread				(0									);
						if (result == atendimento.Enums.GeneralReturns.Error || 
							this.RetornoDeveAbortarAcoes(result) == true ||
							bProcTmp == true)
							break;
					}
					// Runs once after the loop, even if it broke early; NotifyGarvelia then acts
					// only for the Garvelia destination.
					if (loopcontador > 0)
					{
						NotifyGarvelia();
					}
				}
			}

			// Same Error-to-Success rule as the limited pass, so a Garvelia send pass never
			// returns Error to the cycle.
			if (result == atendimento.Enums.GeneralReturns.Error && Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia)
				result = atendimento.Enums.GeneralReturns.Success;

			return result;
		}

		/// <summary>
		/// Normal wait between cycles. The AuditorSendsInitialLoad group uses its own stepped wait.
		/// Otherwise a cleared AguardarSleep skips one wait and re-arms itself, and a stop request
		/// skips the wait.
		/// </summary>
		protected override void Aguardar()
		{
			if (Argumento.GrupoExecucao() == atendimento.Enums.ExecutionGroup.AuditorSendsInitialLoad)
			{
				WaitInitialLoadInterval();
				return;
			}

			// Status is set to WaitingSleep before the early returns, so a skipped or stopped wait
			// leaves the group in WaitingSleep until the next cycle sets Started.
			ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.WaitingSleep);

			// One cleared AguardarSleep skips exactly one wait, because it is set back to true
			// here.
			if (!AguardarSleep)
			{
				AguardarSleep = true;
				return;
			}

			if (Argumento.Parado())
				return;

			// While the integration is in error, it waits in whole intervals of IdGrupoExecucao
			// minutes and checks again. WaitOne returns true when the cancellation token fires,
			// and that value becomes Parado and ends the loop.
			while (!Argumento.Parado() && Argumento.IntegracaoComErro())
    		{
    			// IdGrupoExecucao is used directly as a count of minutes; for example, 5 gives
    			// waits of five minutes.
    			TimeSpan to = TimeSpan.FromMinutes(Argumento.IdGrupoExecucao());
				Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(to));
    		}

    		// One more full interval is always waited after the error loop, even if it ended on a
    		// stop; by then the handle is already signalled, so WaitOne returns at once.
    		TimeSpan span = TimeSpan.FromMinutes(Argumento.IdGrupoExecucao());
    		Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(span));
	  		

			// Started is restored only when this full path runs, and not after the early returns
			// above.
			ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.Started);
		}

		/// <summary>
		/// Wait used by the AuditorSendsInitialLoad group: it follows the same rules as Aguardar
		/// but sleeps in two-second steps, so a cancellation is seen within about two seconds, and
		/// it logs each stage when ContagemTempo is on.
		/// </summary>
		private void WaitInitialLoadInterval()
		{
			ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.WaitingSleep);

			if (Argumento.ContagemTempo())
				base.GravarLog(string.Format(a.gv.꽹꾀(), Argumento.Parado(), Argumento.IntegracaoComErro(), Argumento.IdGrupoExecucao()));

			// A cleared AguardarSleep skips this wait once and is re-armed; the status stays
			// WaitingSleep on this return.
			if (!AguardarSleep)
			{
				AguardarSleep = true;
				if (Argumento.ContagemTempo())
					base.GravarLog(a.gv.꽹꽺());
				return;
			}

			if (Argumento.Parado())
			{
				if (Argumento.ContagemTempo())
					base.GravarLog(a.gv.꽹꼞());
				return;
			}
			
			// While in error, each round waits up to IdGrupoExecucao minutes in steps and checks
			// the error flag and Parado before each step.
			while (!Argumento.Parado() && Argumento.IntegracaoComErro())
			{
				if (Argumento.ContagemTempo())
					base.GravarLog(string.Format(a.gv.꽹꼢(), Argumento.IntegracaoComErro()));

				// Minutes become seconds: for example, a value of 3 gives 180 seconds, or 90 steps
				// of two seconds.
				int sec = Argumento.IdGrupoExecucao() * 60;
				int nunSec;
				// Math.Min keeps the last step from going past the seconds that remain; the loop
				// also ends early once the error clears.
				for (; sec > 0 && !Argumento.Parado() && Argumento.IntegracaoComErro(); sec -= nunSec)
				{
					nunSec = Math.Min(2, sec);

					// A timeout without cancellation continues with the next step; a signalled
					// handle or a cancelled token sets Parado and ends the round.
					if (!(Argumento.Cancelamento().Token.WaitHandle.WaitOne(nunSec * 1000)))
					{
						if (!(Argumento.Cancelamento().Token.IsCancellationRequested))
							continue;
					}

					if (Argumento.ContagemTempo())
						base.GravarLog(a.gv.꽹꾏());

					Argumento.DefinirParado(true);
					break;
				}
				if (Argumento.ContagemTempo())
					base.GravarLog(string.Format(a.gv.꽹꽈(), Argumento.Parado(), Argumento.Cancelamento().Token.IsCancellationRequested));
			}

			// A stop during the error wait returns at once with the status back to Started, and
			// the normal interval is skipped.
			if (Argumento.Parado())
			{
				if (Argumento.ContagemTempo())
					base.GravarLog(a.gv.꽹꾓());
				
				ControleStatusGrupo.AtualizarStatusGrupo	(atendimento.Enums.ExecutionGroupStatus.Started);
				return;
			}
			if (Argumento.ContagemTempo())
				base.GravarLog(string.Format(a.gv.꽜꽀(), Argumento.IdGrupoExecucao()));
			// Normal interval in seconds, walked down in steps of at most two seconds; total_sleep
			// counts the seconds already slept, for the logs.
			int total = Argumento.IdGrupoExecucao() * 60;

			int total_sleep = 0;
			while (total > 0 && !Argumento.Parado())
			{
				// For example, with a value of 1 the 60 seconds take 30 steps of two seconds each,
				// unless the loop is cancelled earlier.
				int nunSec = Math.Min(2, total);

				bool waitResult = Argumento.Cancelamento().Token.WaitHandle.WaitOne(nunSec * 1000);
				
				total_sleep += nunSec;

				// A cancellation ends the wait, sets Parado and logs how many seconds were slept
				// before the break.
				if (waitResult || Argumento.Cancelamento().Token.IsCancellationRequested)
				{
					if (Argumento.ContagemTempo())
						base.GravarLog(string.Format(a.gv.꽜꽫(), total_sleep));
					Argumento.DefinirParado(true);
					break;
				}

				total -= nunSec;

				// Progress is logged every 30 seconds slept (at 30, 60 and so on) while time
				// remains, so the last step is not logged twice.
				if (Argumento.ContagemTempo() && total_sleep % 30 == 0 && total > 0)
					base.GravarLog(string.Format(a.gv.꽜꼻(), total, Argumento.Parado()));
			}

			if (Argumento.ContagemTempo())
				base.GravarLog(string.Format(a.gv.꽜꼨(), Argumento.Parado(), total_sleep));

			ControleStatusGrupo.AtualizarStatusGrupo	(atendimento.Enums.ExecutionGroupStatus.Started);
		}
		/// <summary>
		/// Waits one second at a time up to TempoEsperaMono seconds. When the count runs out, or on
		/// a stop or a cleared AguardarSleep, it exits only if the stop is set or the integration
		/// has no error. Otherwise it resets the count and goes on sleeping.
		/// </summary>
		protected override void AguardarQuandoMono()
		{
			long tot_seg;
			long i = 0;

			// The limit is in seconds, because each count below is one Thread.Sleep of 1000 ms.
			tot_seg = global::꽀.DadosSessaoServico.TempoEsperaMono		;
			while (true)
			{
				// With AguardarSleep cleared and no integration error, it returns at once without
				// sleeping; AguardarSleep is not re-armed here.
				if (i >= tot_seg || Argumento.Parado() || !AguardarSleep)
				{
					if (Argumento.Parado() || Argumento.IntegracaoComErro() == false)
						break;
					i = 0;
				}
				i++;
				// Thread.Sleep does not watch the cancellation token, so a stop request is seen
				// only at the next one-second check of Parado.
				System.Threading.Thread.Sleep(1000);
			}
		}
		/// <summary>
		/// Polls once a minute while the group is blocked and no stop is requested, and writes an
		/// event log entry for the group on each round.
		/// </summary>
		protected void AguardarAjusteErro()
		{
			TimeSpan span  = TimeSpan.FromMinutes(1);
  			
			// IsGroupBlocked is queried again before every minute, so the wait ends within a
			// minute of the block clearing or of Parado being set.
			while (!Argumento.Parado() && IsGroupBlocked() == true)
    		{
	            global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽜꽒(), Argumento.GrupoExecucao()), a.gv.꽜꾈(), a.gv.꽜꽷(), a.gv.꽵(), null);
	            Thread.Sleep(span);
    		}
		}

		
		/// <summary>
		/// Reads the error record for the current group and destination and treats a nonzero first
		/// value as blocked.
		/// </summary>
		private bool IsGroupBlocked	()
		{
			ODBCManager				oODBCManager1									= new ODBCManager()			;			
			oODBCManager1.CommandModel             		    = global::꽀.SelectsServico.SelectRegistroErro(Argumento.GrupoExecucao(), Argumento.TipoDestino())		    				;
			oODBCManager1.TableName						= a.gv.꽜꽇()				;
			// The query must return at least one row, because Rows[0] is read without a count
			// check.
			DataTable								 	dtbBlock            	        = Conexao.GetDataTable(oODBCManager1,false);
			
			// The column is converted to an unsigned integer, so 0 means free and any other value
			// means blocked.
			bool result = Convert.ToUInt32(dtbBlock.Rows[0][a.gv.꽜꽋()]) != 0;

			dtbBlock.Dispose											    ()				;
			dtbBlock											= null						;

			return result;
		}

		/// <summary>
		/// Receive pass: resets the processor to its default action and calls ProcessarRecebimento
		/// for each configured table in order. It returns the last table's result, or Success when
		/// the list is empty.
		/// </summary>
		protected	virtual		atendimento.Enums.GeneralReturns ExecutarAcoesRecebimento()
		{
			atendimento.Enums.GeneralReturns 			result							= atendimento.Enums.GeneralReturns.Success						;

			// The default action must exist before the loop, because each table is set on
			// ProcessarAcao().Acao.
			ProcessarAcao().CriarAcaoPadrao();
			ProcessarAcao().ControleDestino			= Argumento				;

			foreach(꽀.DadosTabelaServico eachBasicData in ListaTabelas)
			{
				ProcessarAcao().Acao.DefinirTabela			(eachBasicData		);
				ProcessarAcao().Log	= eachBasicData.Log	;
				result					= ProcessarAcao().ProcessarRecebimento(Argumento.TipoDestino());

				// Error and AbortRequest stop the pass and leave the remaining tables untouched;
				// other results, Warning included, go on to the next table.
				if (result == atendimento.Enums.GeneralReturns.Error || result == atendimento.Enums.GeneralReturns.AbortRequest)
				{
					break;
				}

				// A stop request is checked after each table, so the current table always finishes
				// first.
				if (Argumento.Parado())
				{
					break;
				}
			}

			return result				;
		}


		/// <summary>
		/// Wires the shared collaborators once the base is set up: the notifier and router are
		/// built on the base connection and log, and the processor, tracker and client get the same
		/// connection, status control and arguments.
		/// </summary>
		protected 		override 	void 							 Inicializa()
		{
			// The base runs first, because Conexao, LogGeral, ControleStatusGrupo and Argumento
			// are used by every assignment below.
			base.Inicializa();

			destinationNotifier						= new 꽫.꽫꽢(Conexao, ControleStatusGrupo, LogGeral, this);
			companyHelper						= new 꽀.RoteadorSolicitacoes(Conexao, LogGeral, Argumento)					;
			// The processor receives the same client instance this worker logs in with, so the
			// session prepared by RealizaLogin is the one used for sending.
			ProcessarAcao().StatusGrupos		= ControleStatusGrupo						;
			ProcessarAcao().ClienteServico		= ClienteServico()			;
			ProcessarAcao().Conexao				= Conexao				;
			ProcessarAcao().Notificador			= destinationNotifier				;
			ProcessarAcao().Roteador			= companyHelper				;
			ProcessarAcao().ControleDestino			= Argumento				;
			// The tracker gets the connection and group here; rows later start and end tracking
			// through it.
			RastreioAcoes.Conexao											= Conexao				;

			RastreioAcoes.DefinirGrupo(Argumento.GrupoExecucao()									);
			ClienteServico().꽀(ControleStatusGrupo);
		}

		/// <summary>
		/// Returns false only in failure-control mode, for a table other than EmpresaFolha, while
		/// the priority table still has pending data; false makes the send pass stop.
		/// </summary>
		private bool CanProcessBasicData(꽀.DadosTabelaServico basicData)
		{
			bool									result						= true				;

			// The select builder is given the processor's connection before it is asked, since the
			// check runs a query.
			if (Argumento.ControleFalha() && basicData.Tabela() != atendimento.Enums.TransferTables.EmpresaFolha)
			{
				ProcessarAcao().MontadorSelect.DefinirConexao			(ProcessarAcao().Conexao				);
				result							= !ProcessarAcao().MontadorSelect.PossuiDadosPendenteTabelaPrioritaria	()						;
			}

			return result									;
		}
		/// <summary>
		/// For Payroll actions only, reads the company and enterprise codes linked to the action.
		/// When the enterprise code is set, it inserts one more queue row built from those codes.
		/// It is called from TrataRetornoClausula on a None result, and every failure is logged
		/// with the action code rather than thrown.
		/// </summary>
		protected virtual void InsereEnvioClausulaAdicional(꽀.DadosAcaoServico			invoiceEvent, 꽀.DadosTabelaServico basicData)
		{
			if (basicData.Grupo() == atendimento.Enums.ExecutionGroup.Payroll)
			{				
				ODBCManager				oODBCManager			= new ODBCManager()				;
				long CodInPayroll	= 0;
				long CodOutPayroll = 0;
				long PayrollEnterprise = 0;
				
				// The action code is placed in the query text and is also added as an argument
				// under the code-column name.
				System.Text.StringBuilder sb              = new System.Text.StringBuilder			();
				sb.Append(a.gv.꽜꽰()							)			;
				sb.Append(a.gv.꽜꾅()		)										;
				sb.Append(a.gv.꽜꼲()	)																;
				sb.Append(a.gv.꽜꽿() + invoiceEvent.CodigoAcao().ToString())										;
				oODBCManager.CommandModel 		= sb.ToString()				;
				oODBCManager.TableName			= a.gv.꽹꾌();
				// The first row of the result is read without a count check; an empty result
				// throws and ends in the catch below.
				oODBCManager.AddArgumentsValue	(a.gv.꾔(), invoiceEvent.CodigoAcao())			;

				using (DataTable 				tabBusiness	= Conexao.GetDataTable(oODBCManager, false))
				{
					try
					{
						// Int32.Parse is used although the targets are long, so a value outside
						// the int range throws and is only logged.
						CodInPayroll		= Int32.Parse(tabBusiness.Rows[0][a.gv.꽷()].ToString())		;
						CodOutPayroll		= Int32.Parse(tabBusiness.Rows[0][a.gv.꽜꾉()].ToString())		;
						PayrollEnterprise	= Int32.Parse(tabBusiness.Rows[0][a.gv.꽫꾊()].ToString())		;
						// Fallback when the first company code is 0 or less: the second code is
						// used if positive, for example 0 and 42 give 42. If both are 0 or less it
						// is only logged, and the value stays 0 or less.
						if (CodInPayroll <= 0)
						{
							if (CodOutPayroll > 0)
							{
								CodInPayroll = CodOutPayroll;
							}
							else
							{
								basicData.GravarLog	(a.gv.꽜꽄() + invoiceEvent.CodigoAcao().ToString());	
							}

						}


						// The extra row is inserted only for a positive enterprise code; otherwise
						// a different message is logged and nothing is written.
						if (PayrollEnterprise > 0)
						{
							System.Text.StringBuilder sb2 	= new System.Text.StringBuilder();
							sb2.Append(a.gv.꽜꼵());
							sb2.Append(a.gv.꽜꾐());

							oODBCManager						= new ODBCManager();
							oODBCManager.CommandModel 			= sb2.ToString()				;
							oODBCManager.TableName				= a.gv.꽜꽪()					;
							// The clause argument is built from CodInPayroll and
							// PayrollEnterprise, and the other arguments are fixed numbers plus
							// the action and branch codes.
							oODBCManager.AddArgumentsValue		(a.gv.꽫꾃(), a.gv.꽫꽶() + CodInPayroll.ToString() + a.gv.꽜꼰() + PayrollEnterprise.ToString() + a.gv.꽫꽊());
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽩(), 25)			;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꼠(), 1)					;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽍(), 0)					;
							oODBCManager.AddArgumentsValue		(a.gv.꽷(), CodInPayroll)			;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꼴(), 0)					;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽗(), 0)					;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽮(), 1)					;
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽣(), invoiceEvent.CodigoAcao().ToString());
							oODBCManager.AddArgumentsValue		(a.gv.꽫꽃(), invoiceEvent.CodigoFilial().ToString());
							((ConexaoDBODBC)Conexao).ExecuteCommand	(oODBCManager, false)			;
						}
						else
						{
							basicData.GravarLog	(a.gv.꽜꾃() + invoiceEvent.CodigoAcao().ToString());	
						}
					}
					catch
					{
						// Covers parse failures, an empty result and a failing insert alike; the
						// row that started this keeps the Pending status TrataRetornoClausula gave
						// it.
						basicData.GravarLog	(a.gv.꽜꽩() + invoiceEvent.CodigoAcao().ToString());	
					}
				}
			}

		}
		/// <summary>
		/// Retry-limit handler used by both send passes; Publications and OnvioMessengerPublication
		/// are the groups that get a warning instead of an error.
		/// </summary>
		protected virtual atendimento.Enums.GeneralReturns InsereAvisoErroNumeroTentativas(DataRow 	row,							꽀.DadosAcaoServico 				invoiceEvent)
		{
			
			return 

			this.InsereAvisoErroNumeroTentativas(row, invoiceEvent, atendimento.Enums.ExecutionGroup.Publications
					, atendimento.Enums.ExecutionGroup.OnvioMessengerPublication);

		}

		/// <summary>
		/// Ends an action that has reached its attempt limit. For the two given groups it inserts a
		/// warning and returns Warning, so the send loop continues. For any other group it stores
		/// the error, sets the group to WithError, records the error and returns Error, which stops
		/// the loop.
		/// </summary>
		protected		atendimento.Enums.GeneralReturns InsereAvisoErroNumeroTentativas(DataRow 			row, 					꽀.DadosAcaoServico 				invoiceEvent, atendimento.Enums.ExecutionGroup warningGroup1, atendimento.Enums.ExecutionGroup warningGroup2)
		{
			System.Text.StringBuilder				friendlyMsg						= new System.Text.StringBuilder()	;
			atendimento.Enums.GeneralReturns			result							= atendimento.Enums.GeneralReturns.Success		;
			
			// The message is the action's clause when present; otherwise it is a fixed text
			// followed by the current error text.
			if (string.IsNullOrEmpty(invoiceEvent.Clausula()))
			{
				friendlyMsg.Append(a.gv.꽹꽓());
				friendlyMsg.Append(a.gv.꽹꽨() + invoiceEvent.Erro())		;										
			}
			else
			{
				friendlyMsg.Append			(invoiceEvent.Clausula()					)		;
			}



			// The table's group decides between the two outcomes; the row status column is set in
			// both branches and is saved by the caller's UpdateDataSet.
			if (invoiceEvent.Tabela().Grupo() == warningGroup1 ||
				invoiceEvent.Tabela().Grupo() == warningGroup2)
			{
				InteracaoBanco.Acao			= invoiceEvent						;
				InteracaoBanco.InserirAviso			(	Argumento.TipoDestino() 					, 
									atendimento.Enums.WarningType.None	,
									true					, 
									friendlyMsg.ToString()		, true)		;
				
				row			[a.gv.꽫꽍()]	= atendimento.Enums.ActionStatus.Warning;

				result								= atendimento.Enums.GeneralReturns.Warning							;
			}
			else
			{
				// The error is stored on the action before InserirErro, which runs on the
				// processor whose Acao was set to this same action for the row.
				invoiceEvent.DefinirErro		(friendlyMsg.ToString())					;
				row			[a.gv.꽫꽍()]	= atendimento.Enums.ActionStatus.Error;
				result								= atendimento.Enums.GeneralReturns.Error								;
				ControleStatusGrupo.AtualizarStatusGrupo			(atendimento.Enums.ExecutionGroupStatus	.WithError	)	;							
				ProcessarAcao().InserirErro	()					;
				// Attempts are reset to 0 only on the error path, so a later retry of the row
				// starts counting again; the warning path keeps the stored count.
				row			[a.gv.꽫꽦()]			= 0						;
			}
			return result;

												
		}





		/// <summary>
		/// Turns a processing result into the row's new status and side actions; the final flag
		/// only chooses which log text an Error writes. Results without a case, such as
		/// AbortRequestWithoutWarning, leave the status as it was, but the sequence column is still
		/// written and tracking still ends.
		/// </summary>
		protected	virtual		void 				  TrataRetornoClausula(	atendimento.Enums.GeneralReturns angInvoiceEventResult	,   	  					DataRow 			BasicRowDataBase		,  꽀.DadosAcaoServico	 	rInvoiceEventsData	
																										        , 꽀.DadosTabelaServico rBasicData															, 		bool 				WarnErrorOrAbortRequst)
		{				
						
			switch(angInvoiceEventResult)															 {

			// Success marks the row done, and the caller then saves it.
			case 						atendimento.Enums.GeneralReturns.Success					:	
		 		BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Success											    ;
				break																				;

			case 	atendimento.Enums					.GeneralReturns.Error						:
 				// For Garvelia an Error row goes back to Pending so it is retried rather than
 				// marked failed.
 				if (Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia)
 				{
		 			BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Pending								    ;
 				}
 				else
 				{
			 		BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Error									    ;
			 		if (WarnErrorOrAbortRequst)
			 		{
						rBasicData.GravarLog						(a.gv.꽜꼠() + rInvoiceEventsData.CodigoAcao().ToString()	)					;
			 		}
 					else
 					{
						rBasicData.GravarLog						(a.gv.꽜꽍() + rInvoiceEventsData.CodigoAcao().ToString()	)					;
 					}
 				
 				} 
				break;

			case 						atendimento.Enums.GeneralReturns.Warning					:
		 		BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Warning								    ;
				break																				;

			// None puts the row back to Pending, logs its clause, may add the extra Payroll row,
			// and clears AguardarSleep so the queue is read again without sleeping.
			case 	atendimento.Enums					.GeneralReturns.None						:
		 		BasicRowDataBase[a.gv.꽫꽍()]					= atendimento.Enums.ActionStatus.Pending;
				rBasicData.GravarLog			(a.gv.꽜꼴() + BasicRowDataBase[a.gv.꽫꾃()].ToString());

				this.InsereEnvioClausulaAdicional						(	rInvoiceEventsData,			rBasicData)							;
				AguardarSleep 		     															= false								    ;
				break																				;

			// The company code is read from the row with int.Parse, so a value outside the int
			// range throws out of this method into the send loop's caller.
			case 			atendimento.Enums.GeneralReturns.CompanyExistsOnDA					:

				// AtualizaCodigoEmpresa always returns true, so its result is not checked here.
				// This result is also one RetornoDeveAbortarAcoes counts, so the pass ends after
				// this row.
				this.AtualizaCodigoEmpresa			(int.Parse(BasicRowDataBase[a.gv.꽷()].ToString()))											;
				rBasicData.GravarLog			(a.gv.꽜꽗() 	+ BasicRowDataBase[a.gv.꽷()].ToString() 
												+ a.gv.꽜꽮()									)													;
				AguardarSleep 		     															= false								    ;
				break;

			// Turns the row into a company inclusion: it is given action code 1 and set to
			// Pending. This result also ends the pass.
			case 			atendimento.Enums.GeneralReturns.CompanyAlterationNotFound			:

				this.AlteraAcaoParaInclusaoEmpresa			(BasicRowDataBase 			)																			;
				AguardarSleep 		     															= false								    ;
				break;

			// GeraInclusaoEmpresa adds a queue row only for Payroll actions; the current row's
			// status is not changed by this case.
			case 			atendimento.Enums.GeneralReturns.CompanyNotFound					:
				this.GeraInclusaoEmpresa						(rInvoiceEventsData						)													;
				AguardarSleep 		     															= false								    ;
				break																				;

			case 			atendimento.Enums.GeneralReturns.IgnoreAction						:
		 		BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Ignore								    ;
				break																				;

			// A retry request puts the row back to Pending without clearing AguardarSleep, so it
			// is picked up after the normal wait.
			case 			atendimento.Enums.GeneralReturns.RetryRequest						:
		 		BasicRowDataBase[a.gv.꽫꽍()]											= atendimento.Enums.ActionStatus.Pending								    ;
				
				break																				;
			}

			// Written for every result that reaches this method, after the status switch.
			BasicRowDataBase	    [a.gv.꽜꽣()]											= rInvoiceEventsData.SequencialEnvio	()											;
			RastreioAcoes.EncerrarRastreio	                			(rInvoiceEventsData.CodigoEmpresa()													)							;
		}
		/// <summary>
		/// The six results that end a send pass; the cycle also uses it to pick the normal Aguardar
		/// path for them.
		/// </summary>
		public			bool		RetornoDeveAbortarAcoes				( 				atendimento.Enums.GeneralReturns			angInvoiceEventResult	)													
		{				
			return (		angInvoiceEventResult == atendimento.Enums.GeneralReturns.AbortRequest							||
		 					angInvoiceEventResult == atendimento.Enums.GeneralReturns.Error									||
 							angInvoiceEventResult == atendimento.Enums.GeneralReturns.AbortRequestDontVerifyRetry			||
							angInvoiceEventResult == atendimento.Enums.GeneralReturns.AbortRequestWithoutWarning			||
						    angInvoiceEventResult == atendimento.Enums.GeneralReturns.CompanyExistsOnDA						||
		 			    	angInvoiceEventResult == atendimento.Enums.GeneralReturns.CompanyAlterationNotFound				)	;
		}						
		
		/// <summary>
		/// Reads an id from a query, then runs an update with that id, status 1 and the given
		/// handle. Any failure in the read or the update is swallowed, and the method always
		/// returns true.
		/// </summary>
		public			 bool		AtualizaCodigoEmpresa	(																				long		angViewRecordHandle					)
		{
			System.Text.StringBuilder 	sqlComand											= new System.Text.StringBuilder	()	;
			ODBCManager																locoODBCManager									;
			long loIdRegistroApp			= 0;

			sqlComand							.Append(a.gv.꽜꽃())															;
			sqlComand							.Append(a.gv.꽜꽦())															;
			locoODBCManager				  		= new ODBCManager()			;
			locoODBCManager.CommandModel 		= sqlComand.ToString()			;
			locoODBCManager.TableName			= a.gv.꽜꽎()						;
			using (DataTable 				tabBusiness	= Conexao.GetDataTable(locoODBCManager, false))
			{
				try
				{				
					// The first row is read without a count check; an empty result throws and
					// falls into the empty catch, so no update is made.
					loIdRegistroApp				= Int32.Parse(tabBusiness.Rows[0][a.gv.꼘꽢()].ToString())		;
									

					sqlComand					= new System.Text.StringBuilder	()	;
					sqlComand					.Append(a.gv.꽜꽼());
					sqlComand					.Append(a.gv.꽜꽵());
				
					locoODBCManager				  					= new ODBCManager()				;
					locoODBCManager.CommandModel						= sqlComand.ToString()			;
					locoODBCManager.TableName							= a.gv.꽜꽎()						;
					// The arguments are added in the order the update text expects: the id read
					// above, then 1, then the handle.
					locoODBCManager.AddArgumentsValue					(a.gv.꽇꽭(), loIdRegistroApp	   )	;
					locoODBCManager.AddArgumentsValue					(a.gv.꽫꽍(), 1				   )	;
					locoODBCManager.AddArgumentsValue					(a.gv.꽇꼬(), angViewRecordHandle )	;
					((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);

				}
				catch
				{				

				}
			}

			return 						true;
		}


		/// <summary>
		/// Default gate for send rows: checks the Payroll, Publications and
		/// OnvioMessengerPublication groups against the settings value given here.
		/// </summary>
		protected	virtual		bool 				  꽀(					꽀.DadosAcaoServico		angInvoiceEvent																			)									
		{
			return this.꽀(angInvoiceEvent, atendimento.Enums.ExecutionGroup.Payroll
				,atendimento.Enums.ExecutionGroup.Publications,atendimento.Enums.ExecutionGroup.OnvioMessengerPublication, a.gv.꼨꼢());
		}
		/// <summary>
		/// Builds a new InteracaoBancoServico on the shared connection on every call, so each call
		/// queries the current mode again.
		/// </summary>
		protected		bool			  ModoMonoUsuario()
		{
			꽀.InteracaoBancoServico oGseData = new 꽀.InteracaoBancoServico(Conexao);
			return oGseData.ModoMonoUsuario();
		}
		/// <summary>
		/// Events in the three given groups pass only if the company is found for the settings
		/// value. When that fails, employee and portal tables can pass through the portal lookup,
		/// and Dranenex publications through their own flag. A nonzero install value adds a final
		/// installation check.
		/// </summary>
		protected		bool				  꽀(					꽀.DadosAcaoServico		angInvoiceEvent
				, atendimento.Enums.ExecutionGroup group1
							, atendimento.Enums.ExecutionGroup group2
							, atendimento.Enums.ExecutionGroup group3
							, string settingsValue)
		{
			// One builder is cleared with Length = 0 before each of the up to four queries below.
			System.Text.StringBuilder 	sqlComand											= new System.Text.StringBuilder	()	;
			bool													result										= true	;
						
			// Actions whose table is outside the three groups always pass, because no query runs
			// for them.
			if (angInvoiceEvent.Tabela().Grupo() == group1 ||
				angInvoiceEvent.Tabela().Grupo() == group2 ||
				angInvoiceEvent.Tabela().Grupo() == group3)
			{
				// With a company code of 0 none of the checks run, so actions in the three groups
				// also pass.
				bool doIgnoreKMValidation = angInvoiceEvent.CodigoEmpresa() != 0;
				// The installation check runs only for a nonzero branch code and only while the
				// earlier checks left result true.
				bool doIgnoreIsInstalled = angInvoiceEvent.CodigoFilial() != 0;

				if (doIgnoreKMValidation)
				{


					sqlComand.Length		= 0;
					sqlComand	.Append(a.gv.꼨꼤());
					sqlComand	.Append(a.gv.꽜꼹())							;
					sqlComand	.Append(a.gv.꽜꼺() + settingsValue + a.gv.꼱꽅())			;
					sqlComand	.Append(a.gv.꽜꼥());

					ODBCManager				locoODBCManager							  = new ODBCManager( );
					locoODBCManager.CommandModel		= sqlComand.ToString(	);
					locoODBCManager.TableName			= a.gv.꽜꼦();
				
					locoODBCManager.AddArgumentsValue	(a.gv.꽜꽆()         , 1	 );
					locoODBCManager.AddArgumentsValue	(a.gv.꽷()       , angInvoiceEvent.CodigoEmpresa().ToString());
			
					using (DataTable tabGSE =  Conexao.GetDataTable(locoODBCManager, false))
					{
						result			= tabGSE.Rows.Count > 0;
						// Outside single-user mode the two employee portal tables are forced to
						// false, so for them the outcome depends only on the portal lookup below.
						if ((!this.ModoMonoUsuario()) && 
							(angInvoiceEvent.Tabela().Tabela() == atendimento.Enums.TransferTables.EmpregadosOnvio ||
								angInvoiceEvent.Tabela().Tabela() == atendimento.Enums.TransferTables.PublicacaoPortalEmpregado ))
						{
							result = false;
						}

						// The portal lookup applies only to EmpregadosOnvio and
						// PublicacaoPortalEmpregado; other tables keep the false from the first
						// query.
						if (!result)
						{
							if (angInvoiceEvent.Tabela().Tabela() == atendimento.Enums.TransferTables.EmpregadosOnvio ||
								angInvoiceEvent.Tabela().Tabela() == atendimento.Enums.TransferTables.PublicacaoPortalEmpregado)
							{

								sqlComand.Length		= 0;
								sqlComand	.Append(a.gv.꼨꼤());
								sqlComand	.Append(a.gv.꽜꽏())							;
								sqlComand	.Append(a.gv.꽜꾑())			;
								sqlComand	.Append(a.gv.꽦꽙())			;

							
								locoODBCManager				= new ODBCManager		(	);
								locoODBCManager.CommandModel		= sqlComand.ToString(	);
								locoODBCManager.TableName			= a.gv.꽦꾀()				;
			
				
								locoODBCManager.AddArgumentsValue	(a.gv.꽒꽫()        , 1	 );
								locoODBCManager.AddArgumentsValue	(a.gv.꽷()  , angInvoiceEvent.CodigoEmpresa().ToString());
			
								using (DataTable tabPortal =  Conexao.GetDataTable(locoODBCManager, false))
								{
									result			= tabPortal.Rows.Count > 0;
								}
							}
						}

						if (!result )
						{
							// Dranenex publications fall back to a flag read from the first row;
							// no row, or text that bool.TryParse rejects, gives false.
							if (angInvoiceEvent.Tabela().Tabela() == atendimento.Enums.TransferTables.PublicacaoDranenexProcessos)
							{


								sqlComand.Length		= 0;
								sqlComand	.Append(a.gv.꽜꼱());

								locoODBCManager				= new ODBCManager		(	);
								locoODBCManager.CommandModel		= sqlComand.ToString(	);
								locoODBCManager.TableName             	= a.gv.꼴꼘()						;

								using (DataTable tabDranenex =  Conexao.GetDataTable(locoODBCManager, false))
								{
									if (tabDranenex.Rows.Count > 0)
									{
										if (bool.TryParse(tabDranenex.Rows[0][a.gv.꽜꾊()].ToString(), out bool igestta))
										{
											result = igestta;
										}
										else result = false;
									}
									else
									{
										result		= false;
									}
								}
							}
						}

						// Any row in the installation query for this company and branch means
						// installed; no row rejects the action.
						if (doIgnoreIsInstalled && result)
						{


							sqlComand.Length		= 0;
							sqlComand	.Append(a.gv.꼨꼤());
							sqlComand	.Append(a.gv.꽜꽟())						;
							sqlComand	.Append(a.gv.꽜꽌())			;
							sqlComand	.Append(a.gv.꽜꼫() + angInvoiceEvent.CodigoEmpresa().ToString())					;
							sqlComand	.Append(a.gv.꽜꽤() + angInvoiceEvent.CodigoFilial().ToString())						;

							locoODBCManager				= new ODBCManager		(	);
							locoODBCManager.CommandModel		= sqlComand.ToString(	);
							locoODBCManager.TableName             	= a.gv.꽜꾂()						;

							using (DataTable tabInstalled =  Conexao.GetDataTable(locoODBCManager, false))
							{
								result			= tabInstalled.Rows.Count > 0;
							}
						}
				
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Rewrites the row in place to action code 1 with Pending status; the send loop saves the
		/// change with its next UpdateDataSet.
		/// </summary>
		public			void  AlteraAcaoParaInclusaoEmpresa			(	DataRow 			BasicRowDataBase	)
		{
			BasicRowDataBase[a.gv.꽫꽼()]									= 1						;
			BasicRowDataBase[a.gv.꽫꽍()]									= atendimento.Enums.ActionStatus.Pending;

		}
		/// <summary>
		/// For Payroll actions, inserts a company inclusion row into the queue, using the action's
		/// company code as handle and the action code as reference. All other groups do nothing;
		/// the returned value is true on every path, including after a failed insert.
		/// </summary>
		public		virtual		bool				 GeraInclusaoEmpresa						(		꽀.DadosAcaoServico				angInvoiceEvent									)
		{
			long		 	ViewRecordHandle													;
			bool		 	igestta																= false							;
			ViewRecordHandle															= angInvoiceEvent.CodigoEmpresa()			;
			if (angInvoiceEvent.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.Payroll)
			{

				try
				{							
					System.Text.StringBuilder 	sqlComand									= new System.Text.StringBuilder	()	;

					sqlComand				.Append(a.gv.꽜꽖());
					sqlComand				.Append(a.gv.꽜꾔())			;
																		

					ODBCManager				locoODBCManager				= new ODBCManager		()				;
					locoODBCManager.CommandModel		= sqlComand.ToString()				;
					locoODBCManager.TableName				= a.gv.꽫꼵()				;

					// Every argument is added under the same name, so the values are matched by
					// the order in which they are added.
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		,a.gv.꽜꽢()					+ ViewRecordHandle.ToString() + a.gv.꽫꽊()			)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 37					)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 1						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 0						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, ViewRecordHandle		)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 0						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 0						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 1						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, angInvoiceEvent.CodigoAcao().ToString()	)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 0						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 0						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 1						)				;
					locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 1						)				;

					((ConexaoDBODBC)Conexao).ExecuteCommand					(locoODBCManager,false)				;
				}
				catch
				{
					igestta				= false;
				}
				// Runs after the try and catch, so it replaces the false set by the catch.
				igestta				= true		;
			}
			else
			{
				igestta				= true		;
			}
			return igestta;
		}


		/// <summary>
		/// Only the Garvelia destination triggers the notifier; the send pass calls this when at
		/// least one row reached TrataRetornoClausula.
		/// </summary>
		private 			void 		NotifyGarvelia()
		{
			if (Argumento.TipoDestino() == atendimento.Enums.DestinationType.Garvelia)
			{
				destinationNotifier.꽫				();	
			}
		}

		/// <summary>
		/// Brings the company settings in line with the service for the Global group, using two
		/// stored RH flags to choose the work. When the registration qualifies and login succeeds,
		/// it either fetches the company list from the service and adjusts the local records, or
		/// runs the branch-setup path. Otherwise it only updates the stored flags. Any exception is
		/// logged with the last company code handled and is not rethrown.
		/// </summary>
		private 			void 		SynchronizeCompanySettings()
		{

			atendimento.Enums.XmlReturns	xmlResult;
			long empCod = 0;
			long filCod = 0;
			long codDnes = 0;
			string sqlComand = a.gv.꽵();
			string xmlomdk9 = a.gv.꽵(), xmlomdk8 = a.gv.꽵(), xml, documento, raizDocumento;
			System.Text.StringBuilder stbuilder = new System.Text.StringBuilder();
			System.Text.StringBuilder allfiliais = new System.Text.StringBuilder();
			empCod					= 0;



			try
			{
				bool bHaveXMl, bLastDominioRhDNES, bLastDominioRhFPW;

				sqlComand			= a.gv.꽜꾋();

				ODBCManager				locoODBCManager								  = new ODBCManager( );
				locoODBCManager.CommandModel		= sqlComand;
				locoODBCManager.TableName			= a.gv.꽜꽐();
				// No settings row counts as both flags false, the same rule AreRhSettingsEnabled
				// uses.
				using (DataTable tabGSE =  Conexao.GetDataTable(locoODBCManager, false))
				{
					if (tabGSE.Rows.Count > 0)
					{
						bLastDominioRhDNES = Convert.ToBoolean(tabGSE.Rows[0][a.gv.꽜꼾()]);
						bLastDominioRhFPW = Convert.ToBoolean(tabGSE.Rows[0][a.gv.꽜꼩()]);
					}
					else
					{
						bLastDominioRhDNES = false;
						bLastDominioRhFPW = false;
					}
				}

				// A serial number shorter than the substrings read in IsQualifiedRegistration
				// throws; the outer catch logs it and the sync stops.
				if (IsQualifiedRegistration())
				{
					// Uses the same login as the cycle, so a DorleVex session still needing
					// renewal skips to the flag-only update in the else branch.
					if (this.RealizaLogin())
					{
						// Command text shared by both branches below; it is used whole, and after
						// the company loop it is also wrapped in more text.
						allfiliais.Append(a.gv.꽜꼘()
										+ a.gv.꽜꼣()
										+ a.gv.꽜꼮()
										+ a.gv.꽜꾗()
										+ a.gv.꽜꽯()
										+ a.gv.꽜꽻()
										+ a.gv.꽜꽥() 
										+ a.gv.꽜꽸()
										+ a.gv.꽜꼚()
										+ a.gv.꽜꽹()
										+ a.gv.꽜꽜()
										+ a.gv.꽜꽾());
						// The first flag false selects the service path; the second flag is
						// checked only when the first is already true.
						if (bLastDominioRhDNES == false)
						{
							this.GravarLog(a.gv.꽜꾍(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);


							// The request body carries the current session id and is posted to
							// UrlAtendimento.
							xmlomdk9 = a.gv.꽦꽿() + global::꽀.DadosSessaoServico.SessionId
										+ a.gv.꽜꼳();
							xml = ClienteServico().EnviarPost(global::꽀.DadosSessaoServico.UrlAtendimento, xmlomdk9, true, false);


							this.GravarLog(a.gv.꽜꼙() + xml, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
							if (string.IsNullOrEmpty(xml) == false)
							{
								XmlDocument Documentxml;
								Documentxml = new XmlDocument();
								// A null XmlResolver keeps XmlDocument from loading external
								// resources named in the response.
								Documentxml.XmlResolver = null;
								Documentxml.LoadXml(xml);
								// The identification node is reached in two steps; if the first
								// node is missing, the second SelectSingleNode throws and the
								// outer catch logs it.
								XmlNode Identificacao = Documentxml.SelectSingleNode(a.gv.꽷꽖()).SelectSingleNode(a.gv.꽷꾔());
								if (Identificacao != null && Identificacao.HasChildNodes)
								{
									xmlResult = global::꼻.ConversorXmlReturns.꽀(Convert.ToInt64(Identificacao.Attributes[a.gv.꽦꽄()].Value.ToString()), atendimento.Enums.XmlReturns.Error);
									// The numeric result attribute is mapped to XmlReturns, with
									// Error as the value the converter is given besides the code.
									if (xmlResult == atendimento.Enums.XmlReturns.RegistryNotFound)
									{

										stbuilder.Length			= 0;
										stbuilder	.Append(a.gv.꽜꽓());
										locoODBCManager						  = new ODBCManager	();
										locoODBCManager.CommandModel		= stbuilder.ToString(	);
										locoODBCManager.TableName			= a.gv.꽜꽐();
			  							locoODBCManager.AddArgumentsValue	(a.gv.꾅꽟()		, 1							)									;
  										locoODBCManager.AddArgumentsValue	(a.gv.꾅꽌()		, 1							)									;
			  							((ConexaoDBODBC)Conexao).ExecuteCommand					(locoODBCManager,false)									;
			  	
										this.GravarLog(a.gv.꽜꽨(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
									}
									else
									{
										// Only Success walks the establishments; any other code
										// does nothing more.
										if (xmlResult == atendimento.Enums.XmlReturns.Success)
										{
											Identificacao = Identificacao.SelectSingleNode(a.gv.꽜꽡());
											foreach (XmlNode TipoEstabelecimento in Identificacao.ChildNodes)
											{
												// Each child node gives a branch code from an
												// attribute and a company code from its first
												// matching child; both are used to build the filter
												// text for the queries below.
												filCod = Convert.ToInt64(TipoEstabelecimento.Attributes[a.gv.꽜꽽()].Value.ToString());
												empCod = Convert.ToInt64(TipoEstabelecimento.SelectNodes(a.gv.꽜꽘())[0].InnerText.ToString());



												xmlomdk8 = a.gv.꽰꽱() + empCod + a.gv.꽜꼝() + filCod + a.gv.꼻꽴();
												bool haveCompanyInKM = false;
												bool companyExists = false;
												sqlComand = a.gv.꽜꽶() + xmlomdk8;
												locoODBCManager = new ODBCManager();
												locoODBCManager.CommandModel = sqlComand;
												locoODBCManager.TableName = a.gv.꽦꾀();
												using (DataTable tblKMEmp = Conexao.GetDataTable(locoODBCManager, false))
												{
													// The company counts as present when the query
													// returns a row, and as active when its column
													// equals the compared value; only a present but
													// inactive company is changed.
													haveCompanyInKM = tblKMEmp.Rows.Count > 0;
													if (haveCompanyInKM)
														companyExists = tblKMEmp.Rows[0][a.gv.꼨꼢()].ToString() == a.gv.꼛();
												}
												this.GravarLog(a.gv.꽜꽊() + filCod + a.gv.꽜꽲() + empCod + a.gv.꽜꾇() + haveCompanyInKM + a.gv.꽜꽴() + companyExists, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
												// Two commands with the same filter run first, then
												// the document-based check and the settings check
												// follow for this company.
												if (haveCompanyInKM && !companyExists)
												{
													stbuilder.Length = 0;
													stbuilder.Append(a.gv.꽜꾕() + xmlomdk8 + a.gv.꼻꾍());
													locoODBCManager = new ODBCManager();
													locoODBCManager.CommandModel = stbuilder.ToString();
													locoODBCManager.TableName = a.gv.꽦꾀();
													((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);

													stbuilder.Length = 0;
													stbuilder.Append(a.gv.꽜꽬() + xmlomdk8 + a.gv.꼻꾍());
													locoODBCManager = new ODBCManager();
													locoODBCManager.CommandModel = stbuilder.ToString();
													locoODBCManager.TableName = a.gv.꽜꼦();
													((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);

													// Like the company code, these values come from the
													// first matching child node, so a missing node
													// throws into the outer catch and stops the loop.
													codDnes = Convert.ToInt64(TipoEstabelecimento.SelectNodes(a.gv.꽜꽕())[0].InnerText.ToString());
													documento = TipoEstabelecimento.SelectNodes(a.gv.꼥꽃())[0].InnerText.ToString();
													if (!string.IsNullOrEmpty(documento))
													{

														// The first eight characters are taken, so a
														// document shorter than eight characters throws into
														// the outer catch.
														raizDocumento = documento.Substring(0, 8);


														stbuilder.Length = 0;
														// Single quotes are doubled before the text is
														// placed inside the query string.
														stbuilder.Append(a.gv.꽜꼶() + raizDocumento.Replace("'", "''"));
														locoODBCManager = new ODBCManager();
														locoODBCManager.CommandModel = stbuilder.ToString();
														locoODBCManager.TableName = a.gv.꽦꾀();

														using (DataTable t_SEE = Conexao.GetDataTable(locoODBCManager, false))
														{
															// The update for this company runs only when a row
															// comes back and its flag converts to true.
															if (t_SEE.Rows.Count > 0 && Convert.ToBoolean(t_SEE.Rows[0][a.gv.꽜꼟()]))
															{
																stbuilder.Length = 0;
																stbuilder.Append(a.gv.꽜꾒());
																stbuilder.Append(a.gv.꽜꽞());
																stbuilder.Append(a.gv.꽜꼧() + codDnes);
																stbuilder.Append(a.gv.꽰꽱() + empCod + a.gv.꼻꾍());

																locoODBCManager = new ODBCManager();
																locoODBCManager.CommandModel = stbuilder.ToString();
																locoODBCManager.TableName = a.gv.꽜꾂();
																((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);
															}
														}
													}
													else
													{
														base.GravarLog(a.gv.꽜꽝() + empCod + a.gv.꽜꼜());
													}

													// This query reuses the company filter; when its
													// flag is false, three commands run in one
													// transaction.
													stbuilder.Length = 0;
													stbuilder.Append(a.gv.꽜꽠() + xmlomdk8);

													locoODBCManager = new ODBCManager();
													locoODBCManager.CommandModel = stbuilder.ToString();
													locoODBCManager.TableName = a.gv.꽜꼽();
													using (DataTable tSettings = Conexao.GetDataTable(locoODBCManager, false))

													{
														// Each of the three commands is followed by a log
														// line with the company code and the command text.
														if (tSettings.Rows.Count > 0 && !Convert.ToBoolean(tSettings.Rows[0][a.gv.꽜꼟()]))
														{
															((ConexaoDBODBC)Conexao).BeginTransaction();

															// The three commands run with the transaction flag
															// set and are committed together after the last log
															// line.
															stbuilder.Length = 0;
															stbuilder.Append(a.gv.꽜꼡() + xmlomdk8 + a.gv.꽷꾗());
															locoODBCManager = new ODBCManager();
															locoODBCManager.CommandModel = stbuilder.ToString();
															locoODBCManager.TableName = a.gv.꽜꼽();
															((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, true);
															this.GravarLog(a.gv.꽜꼯()
																	+ empCod
																	+ a.gv.꽫꼶()
																	+ stbuilder
																, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);



															stbuilder.Length = 0;
															stbuilder.Append(a.gv.꽜꼿() + xmlomdk8 + a.gv.꽷꾗());
															locoODBCManager = new ODBCManager();
															locoODBCManager.CommandModel = stbuilder.ToString();
															locoODBCManager.TableName = a.gv.꽜꽔();
															((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, true);
															this.GravarLog(a.gv.꽜꼯()
																	+ empCod
																	+ a.gv.꽫꼶()
																	+ stbuilder
																 , atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);

															stbuilder.Length = 0;
															stbuilder.Append(a.gv.꽜꽉() + xmlomdk8 + a.gv.꽷꾗());
															locoODBCManager = new ODBCManager();
															locoODBCManager.CommandModel = stbuilder.ToString();
															locoODBCManager.TableName = a.gv.꽜꼷();
															((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, true);
															this.GravarLog(a.gv.꽜꼯()
																+ empCod
																+ a.gv.꽫꼶()
																+ stbuilder
																, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
															((ConexaoDBODBC)Conexao).CommitTransaction();
														}
													}
												}
											}

											// Appended to the builder without clearing it first,
											// so the executed text also holds whatever the last
											// loop step left in it.
											stbuilder.Append(a.gv.꽜꼼());
											stbuilder.Append(allfiliais.ToString());
											stbuilder.Append(a.gv.꽜꽚());
											locoODBCManager = new ODBCManager();
											locoODBCManager.CommandModel = stbuilder.ToString();
											((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);

											this.GravarLog(a.gv.꽜꼪(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);


										}
									}
								}
							}
						}
						else if (bLastDominioRhFPW == false)
						{
							// Branch-setup path, taken when the first flag is true and the second
							// false: the shared command runs only if the check query returns rows,
							// and the closing command always runs.
							bHaveXMl = false;
							this.GravarLog(a.gv.꽜꽅(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);

							stbuilder.Length = 0;
							stbuilder.Append(a.gv.꽜꽧());
							locoODBCManager = new ODBCManager();
							locoODBCManager.CommandModel = stbuilder.ToString();
							locoODBCManager.TableName = a.gv.꽎꽣();
							using (DataTable tGetSO = Conexao.GetDataTable(locoODBCManager, false))
							{
								bHaveXMl = tGetSO.Rows.Count > 0;
							}
							// The shared command runs only when the check query found rows.
							if (bHaveXMl)
							{

								stbuilder.Length = 0;
								stbuilder.Append(allfiliais.ToString());
								locoODBCManager = new ODBCManager();
								locoODBCManager.CommandModel = stbuilder.ToString();
								locoODBCManager.TableName = a.gv.꽜꾁();
								((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);

							}
							// Always runs on this path and is followed by a log line that records
							// whether rows were found.
							stbuilder.Length = 0;
							stbuilder.Append(a.gv.꽜꼭());
							locoODBCManager = new ODBCManager();
							locoODBCManager.CommandModel = stbuilder.ToString();
							locoODBCManager.TableName = a.gv.꽜꽐();
							((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);
							this.GravarLog(a.gv.꽜꼛() + bHaveXMl, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);


						}
					}
 					else
					{ 
						// Login failed: without a service call, the first flag alone chooses which
						// of the two flag-update commands runs.
						if (!bLastDominioRhDNES)
						{
							stbuilder.Length = 0;
							stbuilder.Append(a.gv.꽜꽚());
						}
						else
						{
							stbuilder.Length = 0;
							stbuilder.Append(a.gv.꽜꼭());
						}

						locoODBCManager				          = new ODBCManager();
						locoODBCManager.CommandModel		= stbuilder.ToString();
						locoODBCManager.TableName			= a.gv.꽜꽐();
						((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);
						this.GravarLog(a.gv.꽜꼸(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
					}
				}
				else
				{
					// Registration did not qualify: the same flag-update choice as the
					// failed-login branch, with a different log message.
					if (!bLastDominioRhDNES)
					{
						stbuilder.Length = 0;
						stbuilder.Append(a.gv.꽜꽚());
					}
					else
					{
						stbuilder.Length = 0;
						stbuilder.Append(a.gv.꽜꼭());
					}

					locoODBCManager				          = new ODBCManager();
					locoODBCManager.CommandModel		= stbuilder.ToString();
					locoODBCManager.TableName			= a.gv.꽜꽐();
					((ConexaoDBODBC)Conexao).ExecuteCommand(locoODBCManager, false);
					this.GravarLog(a.gv.꽜꾆(), atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);
				}
			}
			catch (Exception t)
			{
				// The company code logged is the last one read from the response, or 0 when the
				// failure came before any establishment.
				this.GravarLog(a.gv.꽜꽁() + empCod + a.gv.꽷꼲() + t.Message, atendimento.Enums.ExecutionGroup.None, atendimento.Enums.TransferTables.EmpresaFolha);

			}


		}
		/// <summary>
		/// True only when the settings row exists and both RH flags convert to true; no row gives
		/// false.
		/// </summary>
		private bool AreRhSettingsEnabled()
		{
			bool bLastDominioRhDNES, bLastDominioRhFPW;
			
			System.Text.StringBuilder stbuilder = new System.Text.StringBuilder();
			stbuilder.Length = 0;
			stbuilder.Append(a.gv.꽜꾋());
			ODBCManager locoODBCManager = new ODBCManager();
			locoODBCManager.CommandModel = stbuilder.ToString();
			locoODBCManager.TableName = a.gv.꽜꽐();
			using (DataTable tabGSE = Conexao.GetDataTable(locoODBCManager, false))
			{
				if (tabGSE.Rows.Count > 0)
				{
					bLastDominioRhDNES = Convert.ToBoolean(tabGSE.Rows[0][a.gv.꽜꼾()]);
					bLastDominioRhFPW = Convert.ToBoolean(tabGSE.Rows[0][a.gv.꽜꼩()]);
				}
				else
				{
					bLastDominioRhDNES = false;
					bLastDominioRhFPW = false;
				}
			}
			// Both flags must be set; one set flag still lets the cycle run
			// SynchronizeCompanySettings.
			return (bLastDominioRhDNES && bLastDominioRhFPW);

		}


			
		/// <summary>
		/// Compares parts of the session serial number with fixed values: a 12-character serial is
		/// checked at characters 4 to 6, any other length at characters 4 to 7. If that fails, the
		/// first three characters are checked.
		/// </summary>
		private bool IsQualifiedRegistration()
		{
			bool qualified;

			// For a 12-character serial, Substring(3, 3) reads indexes 3, 4 and 5; a serial
			// shorter than 7 characters makes the other branch throw.
			if (global::꽀.DadosSessaoServico.NumeroSerie.Length == 12)
				qualified = global::꽀.DadosSessaoServico.NumeroSerie.Substring(3, 3).Equals(a.gv.꽜꽳());
			else
				qualified = global::꽀.DadosSessaoServico.NumeroSerie.Substring(3, 4).Equals(a.gv.꽜꽛());

			// The prefix check is a second chance, used only when the length-based check failed.
			if (!qualified)
				qualified = global::꽀.DadosSessaoServico.NumeroSerie.Substring(0, 3).Equals(a.gv.꽜꽑());

			return qualified;
		}
		
		
		/// <summary>
		/// The check takes the destination type and the connection; the cycle calls it once, before
		/// the settings sync.
		/// </summary>
		protected virtual bool VerificaThreadPodeLogar()
		{
			return global::꽀.LoginServico.VerificarThreadPodeLogar(Argumento.TipoDestino(), Conexao);
		}
	}
}
