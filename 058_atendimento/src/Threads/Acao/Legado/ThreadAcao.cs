using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data.Odbc;
using System.Data;
using atendimento.Enums;

        
namespace atendimento.Threads.Acao.Legado
{
    /// <summary>
    /// Send or receive worker for one execution group; it overrides the cycle, wait, start and end
    /// hooks of ThreadAcaoBase and keeps login, row handling and company checks virtual so a
    /// derived thread can replace them.
    /// </summary>
    public class ThreadAcao : ThreadAcaoBase
    {
        /// <summary>
        /// Processes one action at a time: the send loops set its iDadosAcao and iGravaLog for each
        /// row before calling processarLinhaAcao, while the receive loop swaps only the table and
        /// log on the action built by criarAcaoPadrao.
        /// </summary>
        protected ProcessarAcao iProcessarAcao { get; set; }
        /// <summary>
        /// Handles login and requests; RealizaLogin refreshes its log, connection, iIntegra and
        /// iOnvio on every call, and the same instance is handed to iProcessarAcao in inicializa.
        /// </summary>
        protected ControleRequisicao iControleRequisicao { get; set; }
        /// <summary>
        /// Hands each action row a send sequential before processing (inicializaSequencial, after
        /// ilTipoAcao is set to the row's action type) and gets it back in trataRetornoClausula
        /// through insereSequencial; connection and group code are set in inicializa.
        /// </summary>
        protected ControleSequenciais iControleSequenciais = new ControleSequenciais();
        /// <summary>
        /// Its credentials and GeraIntegra switch are loaded by carregaDadosIntegra on each pass of
        /// an Integra group, and the object is shared with the request control and iProcessarAcao.
        /// </summary>
        public Integra iIntegra = new Integra();
        /// <summary>
        /// Null until inicializa creates it; given to the request control at login and to
        /// iProcessarAcao, and asked to check its queue after a Garvelia send batch.
        /// </summary>
        private atendimento.Solbenor.Solbenor iOnvio;
        private AuditorAsis iAuditorAsis;
        /// <summary>
        /// Only creates the processor and the request control; their connection, status control and
        /// other collaborators are assigned later in inicializa.
        /// </summary>
        public ThreadAcao()
            : base()
        {
            iProcessarAcao = new ProcessarAcao();
            iControleRequisicao = new ControleRequisicao();
        } //ThreadAcao

        /// <summary>
        /// One pass of the thread. The login checks are nested, so a failure at any of them (the
        /// thread may not log in, wrong version, login refused) skips all work and goes straight to
        /// verificacaoAguardarNucleoProcessoThread. Once logged in, a group already marked with
        /// errors is set WithError and reported as Error, a group waiting for a resend does
        /// nothing, and any other group runs the send or receive path. The result then decides how
        /// the thread waits before the next pass.
        /// </summary>
        protected override GeneralReturns nucleoProcessoThread()
        {
            GeneralReturns llReturn = GeneralReturns.Success;
            bool lbPodeLogar = false;
            try
            {
                // Computed first but only consulted after the Integra load and the company sync,
                // which both run whatever it returns.
                lbPodeLogar = verificaThreadPodeLogar();
                // Integra credentials are reloaded on every pass, before RealizaLogin copies
                // iIntegra into the request control, so a change to the stored settings is used on
                // the next pass.
                if (iArgumento.ilTipoDestino == DestinationType.Integra)
                    carregaDadosIntegra();
                // The Global group calls buscarEmpresasDA on every pass until both sync flags are
                // set; that method checks the licence and logs in by itself, so it does not depend
                // on lbPodeLogar.
                if (iArgumento.ilCodigoGrupo == ExecutionGroup.Global && !isExecutouProcessoSincronia())
                    buscarEmpresasDA();
                if (lbPodeLogar)
                {
                    if (verificaVersaoCorreta())
                    {
                        if (this.RealizaLogin())
                        {
                            if (!iControleStatusGrupo.isGrupoPossuiErro())
                            {
                                // While the group waits for a resend nothing is processed and
                                // llReturn stays Success, so a multi-user thread simply sleeps
                                // through aguardar.
                                if (!iControleStatusGrupo.isGrupoAguardoReenvio())
                                {                                                                    
                                    // Status goes to Started before any row is touched; aguardar,
                                    // aguardarAjusteErro and finaliza are what move it on
                                    // afterwards.
                                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
                                    if (iArgumento.ilTipo == ExecutionGroupType.send)
                                        llReturn = executarLinhasAcoes();
                                    else
                                        llReturn = executarAcoesRecebimento();
                                }
                            }
                            else
                            {
                                // The group's existing errors block processing; reporting Error
                                // here sends a multi-user send group, or a Garvelia or
                                // OnvioMigrationSync receive group, into aguardarAjusteErro until
                                // those errors are cleared.
                                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
                                llReturn = GeneralReturns.Error;
                            }
                            if (!iArgumento.ibMonoUsuario)
                            {
                                // executarLinhasAcoes already turns a Garvelia Error into Success,
                                // so an Error seen here for Garvelia comes from a receive pass or
                                // from the group-error branch above.
                                bool lbGarveliaComErro = iArgumento.ilTipoDestino == DestinationType.Garvelia && llReturn == GeneralReturns.Error;
                                bool lbPrimeirasAcoesOnvioComErro = iArgumento.ilCodigoGrupo == ExecutionGroup.OnvioMigrationSync && llReturn == GeneralReturns.Error;
                                // The cycle waits normally after Success or Warning, or after any
                                // abort-type return. A receive cycle also waits normally unless it
                                // is an Garvelia error or an OnvioMigrationSync error. Every
                                // other case blocks in aguardarAjusteErro until the group's error
                                // rows are cleared.
                                if ((llReturn == GeneralReturns.Success || llReturn == GeneralReturns.Warning) || (iArgumento.ilTipo == ExecutionGroupType.receivement && !lbGarveliaComErro && !lbPrimeirasAcoesOnvioComErro || retornoDeveAbortarAcoes(llReturn)))
                                {
                                    // Example: a receive pass for a destination other than
                                    // Garvelia that returns Error still sleeps here, while a send
                                    // pass returning Error for the same destination goes to
                                    // aguardarAjusteErro instead.
                                    aguardar();
                                }
                                else
                                    aguardarAjusteErro();
                            }
                            else
                            {
                                // In mono-user mode the thread does not sleep here;
                                // ibAguardarSleep is copied into iArgumento.ibAguardarAcao, where
                                // false records that a result asked for the next pass to run
                                // without sleeping.
                                iArgumento.ibAguardarAcao = ibAguardarSleep;
                            }
                        }
                        else
                        {
                            // A refused login, a wrong version and a thread that may not log in
                            // all end the same way: no rows are processed, the group status is not
                            // changed and llReturn stays Success.
                            verificacaoAguardarNucleoProcessoThread();
                        }
                    }
                    else
                    {
                        verificacaoAguardarNucleoProcessoThread();
                    }
                }
                else
                {
                    verificacaoAguardarNucleoProcessoThread();
                }
            }
            catch (OdbcException ex)
            {
                // Only native error -306 is handled, which the log message reports as a deadlock:
                // the pass returns Error after logging and the usual wait check. Any other ODBC
                // error propagates to the caller. Only the first entry of ex.Errors is examined.
                if (ex.Errors[0].NativeError == -306)
                {
                    llReturn = GeneralReturns.Error;
                    this.gravarLog("Ocorreu um erro DEADLOCK ao processar a Thread: " + ex.Message + " StackTrace: " + ex.StackTrace.ToString());
                    verificacaoAguardarNucleoProcessoThread();
                }
                else
                    throw ex;
            }
            return llReturn;
        }//nucleoProcessoThread

        //Realiza login no Domínio Web
        protected virtual bool RealizaLogin()
        {
            // Garvelia skips the login entirely. For other destinations the result depends only on
            // the ControleErro flag that belongs to the destination: DorleVex and Integra return
            // false when their flag is set, and any other destination returns true once
            // aguardarLogin returns.
            bool lbRetorno = false;
            iControleRequisicao.iGravaLog = iGravaLogGeral;
            iControleRequisicao.iConexao = iConexao;
            iControleRequisicao.iIntegra = iIntegra;
            iControleRequisicao.iOnvio = iOnvio;
                // Garvelia needs no login and is always treated as logged in.
                if (iArgumento.ilTipoDestino == DestinationType.Garvelia)
                    return true;
                iControleRequisicao.efetuarLogin(iArgumento.ilTipoDestino, false);
                // A DorleVex login error is written only to the event log, while an Integra login
                // error below goes both to the group log and to the event log.
                if (ControleErro.ibOcorreuErroLogin && iArgumento.ilTipoDestino == DestinationType.DorleVex)
                {
                    ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLogin, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                }
                if (ControleErro.ibOcorreuErroLoginIntegra && iArgumento.ilTipoDestino == DestinationType.Integra)
                {
                    iGravaLogGeral.gravarLog("Erro realizando login: " + ControleErro.isErroLoginIntegra, 1, 0);
                    ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLoginIntegra, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                }
                // The flags are read again after aguardarLogin, so the result uses their state
                // after that wait and not the state right after efetuarLogin.
                iControleRequisicao.aguardarLogin();

                if ((ControleErro.ibOcorreuErroLogin && iArgumento.ilTipoDestino == DestinationType.DorleVex) || (ControleErro.ibOcorreuErroLoginIntegra && iArgumento.ilTipoDestino == DestinationType.Integra))
                    lbRetorno = false;
                else
                    lbRetorno = true;
            return lbRetorno;
        }//RealizaLogin

        //Conecta com o Banco de dados
        protected bool conectarBanco()
        {
            // Connects with the stored connection data and names the connection after the numeric
            // group code, so group code 4 gives "Grupo-4". Any exception is turned into false, and
            // ibDataCenter is copied from ControleEventLog only when the connection succeeded.
            try
            {
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Grupo-" + ((int)iArgumento.ilCodigoGrupo));
                //Verifica em qual banco está conectado para fazer a sincronia quando necessário
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }//conectarBanco

        //Realiza a execução das linhas de ação.
        protected virtual GeneralReturns executarLinhasAcoesLimitadas(long alCodigo, string asOrderBy)
        {
            // Sends every pending row (STATUS 0) of the group's tables whose CODIGO is at most
            // alCodigo, whatever its ACAO, in the order given by asOrderBy (at most 50000 rows).
            // executarLinhasAcoes calls it with the code of a Delete row and "CODIGO". Example:
            // pending codes 100, 110 and 120 with the Delete at 120 are processed as 100, 110 and
            // 120, and a row 130 waits for a later pass.
            GeneralReturns llRetorno = GeneralReturns.Success;
            string lsSelect = "";
            string lsListaCodigoTabelaOrdenando = "";
            bool lbParar = false;

            lsListaCodigoTabelaOrdenando = getListaCodigosTabela();

            lsSelect = "SELECT TOP 50000 CODIGO, CODIGO_TABELA, CLAUSULA, ACAO, STATUS, SEQUENCIAL_GRUPO_ENVIO, SEQUENCIAL_GRUPO_RECEBIMENTO, CODI_EMP, ";
            lsSelect += "ORDEM, I_FILIAL, ORIGEM_REENVIO_ERRO, NUMERO_TENTATIVAS, INCLUSAO_EMPRESA, EMPRESA_USA_DA ";
            lsSelect += "FROM BETHADBA.GEATENDIMENTOACOES ";
            lsSelect += "WHERE STATUS = " + 0 + " ";
            lsSelect += "AND CODIGO_TABELA in( " + lsListaCodigoTabelaOrdenando + " ) ";
            lsSelect += "AND CODIGO <= " + alCodigo + " ";
            lsSelect += "ORDER BY " + asOrderBy;

            // The pending rows are read under Serializable, and the level drops to ReadUncommitted
            // before any row is processed, so the processing loop itself runs at the lower level.
            alteraIsolationLevel(SybaseIsolationLevel.Serializable);
            using (DataSet loDataset = iConexao.getDataSetSelect(lsSelect, "ACOES_limitadas"))
            {
                using (DataTable loDataTable = loDataset.Tables["ACOES_limitadas"])
                {
                    alteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadUncommitted);
                    foreach (DataRow loDataRow in loDataTable.Rows)
                    {
                        DadosAcao loDadosAcao = new DadosAcao();
                        DadosTabela loDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(loDataRow["CODIGO_TABELA"]));

                        loDadosAcao.iDadosTabela = loDadosTabela;
                        loDadosAcao.isClausula = loDataRow["CLAUSULA"].ToString();
                        loDadosAcao.ilAcao = (ActionType)Convert.ToInt64(loDataRow["ACAO"]);
                        loDadosAcao.ilCodigoAcao = Convert.ToInt64(loDataRow["CODIGO"]);
                        loDadosAcao.ilCodigoEmpresa = Convert.ToInt64(loDataRow["CODI_EMP"]);
                        loDadosAcao.ilIFilial = Convert.ToInt64(loDataRow["I_FILIAL"]);
                        loDadosAcao.ilOrigemReenvio = Convert.ToInt64(loDataRow["ORIGEM_REENVIO_ERRO"]);
                        // The try count includes the current attempt: a stored 9 becomes 10, the
                        // value compared with the limit of 10 below.
                        loDadosAcao.ilNumeroTentativas = Convert.ToInt64(loDataRow["NUMERO_TENTATIVAS"]) + 1;
                        loDadosAcao.ilInclusaoEmpresa = Convert.ToInt64(loDataRow["INCLUSAO_EMPRESA"]);
                        
                        loDadosAcao.gravaLog("Inicio envio clausula reordenando: " + loDataRow["CLAUSULA"].ToString() + " até o código " + alCodigo);
                        iControleSequenciais.ilTipoAcao = loDadosAcao.ilAcao;
                        // The sequential is taken before processing and written into the row, so
                        // it is saved with the row even when processing aborts;
                        // trataRetornoClausula later records it with insereSequencial.
                        loDadosAcao.ilSequencialGrupoEnvio = iControleSequenciais.inicializaSequencial();
                        loDataRow["SEQUENCIAL_GRUPO_ENVIO"] = loDadosAcao.ilSequencialGrupoEnvio;
                        iProcessarAcao.iGravaLog = loDadosTabela.iGravaLog;
                        iProcessarAcao.iDadosAcao = loDadosAcao;
                        // A row whose company is not enabled is marked EMPRESA_USA_DA 0 and
                        // treated as Success, so trataRetornoClausula sets it to Success and it is
                        // not sent again.
                        if (verificaEmpresaHabilitada(loDadosAcao))
                        {
                            llRetorno = iProcessarAcao.processarLinhaAcao(iArgumento.ilTipoDestino);
                        }
                        else
                        {
                            loDadosAcao.gravaLog("Cláusula reordenando: " + loDataRow["CLAUSULA"].ToString() + " não enviada porque a empresa não usava o Domínio Atendimento no momento do processamento da ação.");
                            loDataRow["EMPRESA_USA_DA"] = 0;
                            llRetorno = GeneralReturns.Success;
                        } // if

                        switch (llRetorno)
                        {
                            // AbortRequest changes no STATUS and only stores the new try count; at
                            // 10 tries insereAvisoErroNumeroTentativas turns the row into a
                            // Warning or Error row. AbortRequestDontVerifyRetry leaves both the
                            // status and the count as they were.
                            case GeneralReturns.AbortRequest:
                                loDataRow["NUMERO_TENTATIVAS"] = loDadosAcao.ilNumeroTentativas;
                                if (loDadosAcao.ilNumeroTentativas >= 10)
                                {
                                    llRetorno = insereAvisoErroNumeroTentativas(loDataRow, loDadosAcao);
                                }
                                break;
                            case GeneralReturns.AbortRequestDontVerifyRetry:
                                break;
                            default:
                                // Every other result, Error included, goes through
                                // trataRetornoClausula with the reordered flag set, which only
                                // changes the wording of the error log there.
                                trataRetornoClausula(llRetorno, loDataRow, loDadosAcao, loDadosTabela, true);
                                lbParar = iArgumento.ibParar;
                                break;
                        } // switch

                        try
                        {
                            // Changes are written back after every row, so rows already handled
                            // keep their new status if a later row fails; a failed write stops the
                            // loop and the remaining rows stay pending.
                            iConexao.updateDataSet(loDataset, "ACOES_limitadas", lsSelect);
                        }
                        catch
                        {
                            lbParar = true;
                        }
                                                
                        // Clears the action code on the table's log once the row is done, so log
                        // lines written after the loop are not attached to this action.
                        loDadosTabela.iGravaLog.ilCodigoAcao = 0;
                        // The loop stops at the first Error or abort-type result or on a stop; a
                        // publication row that hits the try limit becomes Warning, and the loop
                        // goes on.
                        if (llRetorno == GeneralReturns.Error || retornoDeveAbortarAcoes(llRetorno) || lbParar)
                            break;
                    } // foreach(DataRow loDataRow in loDataTable.Rows)
                } // using DataTable loDataTable = loDataset.Tables["ACOES_limitadas"]
            } // using DataSet loDataset = iConexao.getDataSetSelect(lsSelect, "ACOES_limitadas")

            // The same Garvelia rule as the main loop: errors are retried later, and the cycle is
            // not blocked.
            if (llRetorno == atendimento.Enums.GeneralReturns.Error && iArgumento.ilTipoDestino == atendimento.Enums.DestinationType.Garvelia)
            {
                llRetorno = atendimento.Enums.GeneralReturns.Success;
            }

            return llRetorno;
        }//executarLinhasAcoesLimitadas

        //Realiza a execução das linhas de ação por grupo.
        protected virtual GeneralReturns executarLinhasAcoes()
        {
            // Runs two passes over the pending rows, first those with ACAO 4 or 5 and then all
            // others, but the second only when the first returned Success. A Garvelia first pass
            // that ended in Error still reaches the second pass, because executarLinhasAcoes
            // reports that Error as Success.
            GeneralReturns llRetorno = GeneralReturns.Success;
            llRetorno = executarLinhasAcoes("AND ACAO IN (4,5)");
            if(llRetorno == GeneralReturns.Success)
                llRetorno = executarLinhasAcoes("AND ACAO NOT IN (4,5)");

            return llRetorno;
        }

        //Realiza a execução das linhas de ação.
        protected virtual GeneralReturns executarLinhasAcoes(string asFiltro)
        {
            // Reads up to 1000 pending rows in mono-user mode or 50000 otherwise and processes
            // them in order until an error, an abort-type result, a stop, a blocked table or a
            // Delete row ends the pass.
            GeneralReturns llRetorno = GeneralReturns.Success;
            long llContadorAcoes = 0;
            StringBuilder lsSelect = new StringBuilder();
            string lsListaCodigoTabelaOrdenando = "";
            bool lbParar = false;

            lsListaCodigoTabelaOrdenando = getListaCodigosTabela();

            // Reset at the start of each pass; trataRetornoClausula and a completed Delete
            // hand-off set it false, which makes the next aguardar or aguardarQuandoMono end at
            // once unless ibPararComunicacaoOnvio keeps it waiting.
            ibAguardarSleep = true;

            if (iArgumento.ibMonoUsuario)
                lsSelect.Append("SELECT TOP 1000 CODIGO, CODIGO_TABELA, CLAUSULA, ACAO, STATUS, ");
            else
                lsSelect.Append("SELECT TOP 50000 CODIGO, CODIGO_TABELA, CLAUSULA, ACAO, STATUS, ");
            lsSelect.Append("SEQUENCIAL_GRUPO_ENVIO, SEQUENCIAL_GRUPO_RECEBIMENTO, CODI_EMP, ");
            lsSelect.Append("ORDEM, I_FILIAL, ORIGEM_REENVIO_ERRO, NUMERO_TENTATIVAS, INCLUSAO_EMPRESA, EMPRESA_USA_DA ");
            lsSelect.Append("FROM BETHADBA.GEATENDIMENTOACOES ");
            lsSelect.Append("WHERE STATUS = " + 0 + " ");
            lsSelect.Append("AND CODIGO_TABELA in( " + lsListaCodigoTabelaOrdenando + " ) ");
            // Both calls from executarLinhasAcoes() pass a filter, so those passes order their
            // rows by ORDEM, ORIGEM_ACAO and CODIGO.
            if (asFiltro != "")
            {
                lsSelect.Append(" " + asFiltro + " ");
                lsSelect.Append("ORDER BY ORDEM, ORIGEM_ACAO, CODIGO");
            }

            alteraIsolationLevel(SybaseIsolationLevel.Serializable);
            using (DataSet loDataset = iConexao.getDataSetSelect(lsSelect.ToString(), "ACOES"))
            {
                using (DataTable loDataTable = loDataset.Tables["ACOES"])
                {
                    alteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadUncommitted);
                    foreach (DataRow loDataRow in loDataTable.Rows)
                    {
                        DadosAcao loDadosAcao = new DadosAcao();
                        DadosTabela loDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(loDataRow["CODIGO_TABELA"]));
                        // In mono-user mode a row of any table other than EmpresaFolha ends the
                        // pass while a prioritized table still has pending data; that row and the
                        // ones after it stay pending.
                        if (!deveProcessarAcoesGrupo(loDadosTabela))
                            break;

                        loDadosAcao.iDadosTabela = loDadosTabela;
                        loDadosAcao.isClausula = loDataRow["CLAUSULA"].ToString();
                        loDadosAcao.ilAcao = (ActionType)Convert.ToInt64(loDataRow["ACAO"]);
                        loDadosAcao.ilCodigoAcao = Convert.ToInt64(loDataRow["CODIGO"]);
                        loDadosAcao.ilCodigoEmpresa = Convert.ToInt64(loDataRow["CODI_EMP"]);
                        loDadosAcao.ilIFilial = Convert.ToInt64(loDataRow["I_FILIAL"]);
                        loDadosAcao.ilOrigemReenvio = Convert.ToInt64(loDataRow["ORIGEM_REENVIO_ERRO"]);
                        loDadosAcao.ilNumeroTentativas = Convert.ToInt64(loDataRow["NUMERO_TENTATIVAS"]) + 1;
                        loDadosAcao.ilInclusaoEmpresa = Convert.ToInt64(loDataRow["INCLUSAO_EMPRESA"]);

                        // A Delete row is not processed here. executarLinhasAcoesLimitadas sends
                        // every pending row up to and including its code, in code order, and this
                        // pass ends after it: on Success ibAguardarSleep is cleared so the next
                        // pass comes without sleeping, otherwise that result is returned as it is.
                        if (loDadosAcao.ilAcao == ActionType.Delete)
                        {
                            llRetorno = executarLinhasAcoesLimitadas(loDadosAcao.ilCodigoAcao, "CODIGO");
                            if (llRetorno != GeneralReturns.Success)
                            {
                                break;
                            } // if (llRetorno != GeneralReturns.Success)
                            ibAguardarSleep = false;
                            break;
                        } // if (loDadosAcao.ilAcao == ActionType.Delete)

                        loDadosAcao.gravaLog("Inicio envio clausula : " + loDataRow["CLAUSULA"].ToString());
                        iControleSequenciais.ilTipoAcao = loDadosAcao.ilAcao;
                        loDadosAcao.ilSequencialGrupoEnvio = iControleSequenciais.inicializaSequencial();
                        loDataRow["SEQUENCIAL_GRUPO_ENVIO"] = loDadosAcao.ilSequencialGrupoEnvio;

                        iProcessarAcao.iGravaLog = loDadosTabela.iGravaLog;
                        iProcessarAcao.iDadosAcao = loDadosAcao;
                        
                        if (verificaEmpresaHabilitada(loDadosAcao))
                        {
                            llRetorno = iProcessarAcao.processarLinhaAcao(iArgumento.ilTipoDestino);
                        }
                        else
                        {
                            loDadosAcao.gravaLog("Cláusula: " + loDataRow["CLAUSULA"].ToString() + " não enviada porque a empresa não usava o Domínio Atendimento no momento do processamento da ação.");
                            loDataRow["EMPRESA_USA_DA"] = 0;
                            llRetorno = GeneralReturns.Success;
                        } // if

                        switch (llRetorno)
                        {
                            case GeneralReturns.AbortRequest:
                                loDataRow["NUMERO_TENTATIVAS"] = loDadosAcao.ilNumeroTentativas;
                                if (loDadosAcao.ilNumeroTentativas >= 10)
                                {
                                    llRetorno = insereAvisoErroNumeroTentativas(loDataRow, loDadosAcao);
                                }
                                break;
                            case GeneralReturns.AbortRequestDontVerifyRetry:
                                break;
                            default:
                                trataRetornoClausula(llRetorno, loDataRow, loDadosAcao, loDadosTabela, false);
                                // Only rows handled by trataRetornoClausula are counted; rows that
                                // ended with AbortRequest or AbortRequestDontVerifyRetry do not
                                // trigger avaliarBlocoExecucao.
                                llContadorAcoes++;
                                lbParar = iArgumento.ibParar;
                                break;
                        } // switch

                        try
                        { 
                            // Written back per row as in executarLinhasAcoesLimitadas; a failed
                            // write sets lbParar and ends the pass after this row.
                            iConexao.updateDataSet(loDataset, "ACOES", lsSelect.ToString());
                        }
                        catch {
                            lbParar = true;
                        }
                       
                        loDadosTabela.iGravaLog.ilCodigoAcao = 0;
                        if (llRetorno == GeneralReturns.Error || retornoDeveAbortarAcoes(llRetorno) || lbParar)
                            break;
                    } // foreach(DataRow loDataRow in loDataTable.Rows)

                    // The post-batch step runs when at least one row went through
                    // trataRetornoClausula, even if the pass then ended with an error or abort.
                    if (llContadorAcoes > 0)
                    {
                        this.avaliarBlocoExecucao();
                    }
                } // using DataTable loDataTable = loDataset.Tables["ACOES"]
            } // using DataSet loDataset = iConexao.getDataSetSelect(lsSelect.ToString(), "ACOES")

            // For Garvelia an Error is reported as Success. Failed rows were left Pending by
            // trataRetornoClausula, so the cycle waits normally and retries them.
            if (llRetorno == atendimento.Enums.GeneralReturns.Error && iArgumento.ilTipoDestino == atendimento.Enums.DestinationType.Garvelia)
            {
                llRetorno = atendimento.Enums.GeneralReturns.Success;
            }

            return llRetorno;
        }//executarLinhasAcoes

        /// <summary>
        /// Sleeps in one-second steps for ilMinutosAguardar minutes, with the group shown as
        /// WaitingSleep and set back to Started at the end. Example: 5 minutes gives 300 steps,
        /// about five minutes; 0 minutes ends the count at once. A stop request or a false
        /// ibAguardarSleep also ends the count early.
        /// </summary>
        protected override void aguardar()
        {
            long llTempoAguarda;
            long llContador = 0;

            llTempoAguarda = iArgumento.ilMinutosAguardar * 60;
            
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            while (true)
            {
                if (llContador >= llTempoAguarda || iArgumento.ibParar || !ibAguardarSleep)
                {
                    // The wait only really ends on a stop request or while ibPararComunicacaoOnvio
                    // is false; otherwise the counter goes back to 0 and the thread keeps waiting
                    // in rounds of the full time.
                    if (iArgumento.ibParar || !iArgumento.ibPararComunicacaoOnvio)
                        break;
                    else
                        llContador = 0;
                } // if (llContador >= llTempoAguarda || iArgumento.ibParar)
                llContador++;
                Thread.Sleep(1000);
            } // while (true)

            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
        } // aguardar

        /// <summary>
        /// Mono-user counterpart of aguardar: the number of one-second steps comes straight from
        /// DadosSessao.ilTempoEsperaMono, the group status is not changed, and the exit and restart
        /// rules are the same.
        /// </summary>
        protected override void aguardarQuandoMono()
        {
            long llTempoAguarda;
            long llContador = 0;

            llTempoAguarda = DadosSessao.ilTempoEsperaMono;

            while (true)
            {
                if (llContador >= llTempoAguarda || iArgumento.ibParar  || !ibAguardarSleep)
                {
                    if (iArgumento.ibParar || !iArgumento.ibPararComunicacaoOnvio)
                        break;
                    else
                        llContador = 0;
                } // if (llContador >= llTempoAguarda || iArgumento.ibParar)
                llContador++;
                Thread.Sleep(1000);
            } // while (true)
        } // aguardarQuandoMono

        /// <summary>
        /// Polls the count of error rows for this group and destination every five seconds and
        /// returns once it reaches 0 or a stop is requested. It reads the first result row
        /// directly, so the query has to return one. A stop is noticed at the next query, within
        /// about one interval.
        /// </summary>
        protected void aguardarAjusteErro()
        {
            while (Convert.ToUInt32(iConexao.getDadosSelect(Selects.getSelectRegistroErro(iArgumento.ilCodigoGrupo, iArgumento.ilTipoDestino), "pendentes").Rows[0]["TOTAL_ERROS"]) != 0)
            {
                if (iArgumento.ibParar)
                    return;
                Thread.Sleep(5000);
            }
        }//aguardarAjusteErro
        /// <summary>
        /// Sets both group and table on the shared iGravaLogGeral before writing; they stay set, so
        /// later calls of the other overload keep the table given here.
        /// </summary>
        protected void gravarLog(String asInformacao, ExecutionGroup aiGrupo, TransferTables aiTabela)
        {
            iGravaLogGeral.iiGrupo = aiGrupo;
            iGravaLogGeral.iiTabela = aiTabela;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }//gravarLog

        /// <summary>
        /// Only the group is reset to this thread's group; the table is whatever the last call left
        /// on iGravaLogGeral.
        /// </summary>
        protected void gravarLog (String asInformacao)
        {
            iGravaLogGeral.iiGrupo = iArgumento.ilCodigoGrupo;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }//gravarLog

        /// <summary>
        /// Receive path: one action from criarAcaoPadrao serves every table in iListTabelas, with
        /// only its table and log swapped. The loop stops at the first Error or AbortRequest or on
        /// a stop request; a Warning or any other result moves on to the next table. The last
        /// result is returned, and an empty list gives Success.
        /// </summary>
        protected virtual GeneralReturns executarAcoesRecebimento()
        {
            GeneralReturns llRetorno = atendimento.Enums.GeneralReturns.Success;

            iProcessarAcao.criarAcaoPadrao();
            iProcessarAcao.iArgumento = iArgumento;

            foreach (DadosTabela loDadosTabela in iListTabelas)
            {
                iProcessarAcao.iDadosAcao.iDadosTabela = loDadosTabela;
                iProcessarAcao.iGravaLog = loDadosTabela.iGravaLog;
                llRetorno = iProcessarAcao.processarRecebimento(iArgumento.ilTipoDestino);
                if (llRetorno == GeneralReturns.Error || llRetorno == GeneralReturns.AbortRequest || iArgumento.ibParar)
                    break;
            }
            return llRetorno;
        }//executarAcoesRecebimento

        /// <summary>
        /// The base runs first; then the thread's connection, status control, argument and log are
        /// shared with the helpers, and iOnvio is created from the same objects with a reference
        /// back to this thread, as iIntegra also receives.
        /// </summary>
        protected override void inicializa()
        {
            base.inicializa();

            iIntegra.iConexao = iConexao;
            iIntegra.iThreadAcao = this;
            iOnvio = new atendimento.Solbenor.Solbenor(iConexao, iControleStatusGrupo, iGravaLogGeral, this);

            iProcessarAcao.iControleStatusGrupo = this.iControleStatusGrupo;
            iProcessarAcao.iControleRequisicao = iControleRequisicao;
            iProcessarAcao.iConexao = iConexao;
            iProcessarAcao.iIntegra = iIntegra;
            iProcessarAcao.iOnvio = iOnvio;
            iProcessarAcao.iArgumento = iArgumento;

            iControleSequenciais.iConexao = iConexao;
            iControleSequenciais.ilCodigoGrupo = iArgumento.ilCodigoGrupo;
            iControleRequisicao.iControleStatusGrupo = iControleStatusGrupo;
        }//inicializa

        /// <summary>
        /// Only a send group that ends with Error is left WithError; every other end, including a
        /// receive group ending with Error, sets the group to Stopped.
        /// </summary>
        protected override void finaliza(GeneralReturns aRetorno)
        {
            if (aRetorno == GeneralReturns.Error && (iArgumento.ilTipo == ExecutionGroupType.send))
            {
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
            }
            else {
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped);
            }
        }//finaliza

        //*** seção de carregamento da integração***
        protected void carregaDadosIntegra()
        {
            // Uses only the first row of the Integra settings; GeraIntegra is true only for the
            // exact text "S", and with no rows the values already on iIntegra are kept.
            string sql = "";
            sql = Selects.getSelectDadosIntegra();
            using (DataTable dados = iConexao.getDadosSelect(sql, "tabela_integra"))
            {
                if (dados.Rows.Count > 0)
                {
                    iIntegra.GeraIntegra = dados.Rows[0]["GERAR_CADSTRO_EMPRESA_TR"].ToString().Equals("S");
                    iIntegra.Usuario = dados.Rows[0]["USUARIO"].ToString();
                    iIntegra.Senha = dados.Rows[0]["SENHA"].ToString();
                }//if (dados.Rows.Count > 0)
            }//using (DataTable dados = iConexao.getDadosSelect(sql, "tabela_integra"))
        }//carregaDadosIntegra
        //*** seção de carregamento da integração***

        //*** seção de metodos virtuais

        private bool deveProcessarAcoesGrupo(DadosTabela aTabela)
        {
            // Always true outside mono-user mode. In mono-user mode a table other than
            // EmpresaFolha may run only while the prioritized table has no pending data, and the
            // processor's connection is copied into its select builder before asking.
            bool lbPodeProcessar = true;
            if (iArgumento.ibMonoUsuario && aTabela.iTransferTables != TransferTables.EmpresaFolha) // A EmpresaFolha pode vir do Onvio direto para outras tabelas (Ex: FCONTAB_GRP_ARQ)
            {
                iProcessarAcao.iControleMontarSelect.iConexao = iProcessarAcao.iConexao;
                lbPodeProcessar = !iProcessarAcao.iControleMontarSelect.possuiDadosPendenteTabelaPrioritaria();
            }
            return lbPodeProcessar;
        }

        /// <summary>
        /// Called for a row that returned None. For Payroll tables it queues a new pending action
        /// for table code 25 that carries the company and employee read from the original clause,
        /// with ORIGEM_REENVIO_ERRO 1 and ORIGEM_REENVIO_ACAO_ERRO set to the original action;
        /// other groups get nothing.
        /// </summary>
        protected virtual void insereEnvioClausulaAdicional(DadosAcao aDadosAcao, DadosTabela aDadosTabela)
        {
            if (aDadosTabela.iExecutionGroup == ExecutionGroup.Payroll)
            {
                StringBuilder lsComandoSql = new StringBuilder();
                long llCodigoEmpresa = 0;
                long llCodigoEmpresaAtendimento = 0;
                long llIEmpregado = 0;

                // The database function reads each value out of the stored clause, and a missing
                // value becomes 0, so the checks below treat 0 as absent.
                lsComandoSql.Append("SELECT CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'CODI_EMP'),0) AS INTEGER) AS CODI_EMP");
                lsComandoSql.Append("      ,CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'CODI_EMP_ATENDIMENTO'),0) AS INTEGER) AS CODI_EMP_ATENDIMENTO");
                lsComandoSql.Append("     ,CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'I_EMPREGADOS'),0) AS INTEGER) AS I_EMPREGADOS");
                lsComandoSql.Append("  FROM BETHADBA.GEATENDIMENTOACOES AS ACOES WHERE ACOES.CODIGO = " + aDadosAcao.ilCodigoAcao);

                using (DataTable loCodigoEmpresa = iConexao.getDadosSelect(lsComandoSql.ToString(), "EnviaEmpregadoAntes"))
                {
                    try
                    {
                        llCodigoEmpresa = int.Parse(loCodigoEmpresa.Rows[0]["CODI_EMP"].ToString());
                        llCodigoEmpresaAtendimento = int.Parse(loCodigoEmpresa.Rows[0]["CODI_EMP_ATENDIMENTO"].ToString());
                        llIEmpregado = int.Parse(loCodigoEmpresa.Rows[0]["I_EMPREGADOS"].ToString());


                        // CODI_EMP falls back to CODI_EMP_ATENDIMENTO; when both are 0 or less,
                        // only a log line is written, and the employee check below decides alone
                        // whether the insert happens.
                        if (llCodigoEmpresa <= 0) {
                            if (llCodigoEmpresaAtendimento > 0)
                            {
                                llCodigoEmpresa = llCodigoEmpresaAtendimento;
                            }
                            else {
                                aDadosTabela.gravaLog("Campo codi_emp e/ou codi_emp_atendimento não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao.ToString());
                            }
                        }

                        if (llIEmpregado > 0)
                        {
                            StringBuilder loInsert = new StringBuilder();
                            loInsert.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES (CLAUSULA,CODIGO_TABELA,ACAO,STATUS,SEQUENCIAL_GRUPO_ENVIO,SEQUENCIAL_GRUPO_RECEBIMENTO,CODI_EMP,ORDEM,ORIGEM_ACAO,DATA_INSERCAO, ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL) ");
                            // Example: company 0, CODI_EMP_ATENDIMENTO 12, employee 7 and action
                            // 500 give the clause
                            // {"clausula":[{"coluna":"codi_emp","valor":12},{"coluna":"i_empregados","valor":7}]}
                            // with CODI_EMP 12, STATUS 0 and ORIGEM_REENVIO_ACAO_ERRO 500.
                            loInsert.Append(" VALUES ('{\"clausula\":[{\"coluna\":\"codi_emp\",\"valor\":" + llCodigoEmpresa + "},{\"coluna\":\"i_empregados\",\"valor\":" + llIEmpregado + "}]}',25,1," + 0 + ",NULL,NULL," + llCodigoEmpresa + ",0,0,CURRENT TIMESTAMP,1, " + aDadosAcao.ilCodigoAcao.ToString() + "," + aDadosAcao.ilIFilial.ToString() + ") ;");
                            iConexao.executaSQL(loInsert.ToString());
                        }
                        else
                        {
                            aDadosTabela.gravaLog("Campo i_empregados não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao.ToString());
                        }
                    }
                    catch
                    {
                        // Any failure, such as no row for the action, a value that does not parse
                        // or a failed insert, is only logged with the action code.
                        aDadosTabela.gravaLog("Erro ao verificar dados da clausula de código " + aDadosAcao.ilCodigoAcao);
                    }
                }
            }
        }

        /// <summary>
        /// The publication group defaults to Publications; derived threads can pass their own group
        /// to the overload below.
        /// </summary>
        protected virtual GeneralReturns insereAvisoErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao)
        {
            return insereAvisoErroNumeroTentativas(aDataRow, aDadosAcao, ExecutionGroup.Publications);
        }

        /// <summary>
        /// Called when a row reaches 10 tries. The message is the custom limit text if one is set,
        /// otherwise a fixed text plus the action's last error. A row of the publication group
        /// becomes Warning, gets a notice through iInteracaoBanco and keeps its try count. A row of
        /// any other group becomes Error, marks the whole group WithError, records the error
        /// through iProcessarAcao and has NUMERO_TENTATIVAS reset to 0. Callers stop their loop on
        /// Error but not on Warning.
        /// </summary>
        protected GeneralReturns insereAvisoErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao, ExecutionGroup aiCodigoGrupoPublicacao)
        {
            StringBuilder lsErroMensagem = new StringBuilder();
            GeneralReturns llRetorno = GeneralReturns.Success;
            if (string.IsNullOrEmpty(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes))
            {
                lsErroMensagem.Append("Número máximo de tentativas de envio da ação atingido, favor entrar em contato com suporte.");
                lsErroMensagem.Append(" Erro origem: " + aDadosAcao.isErro);
            }
            else {
                lsErroMensagem.Append(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes);
            }
            if (aDadosAcao.iDadosTabela.iExecutionGroup == aiCodigoGrupoPublicacao)
            {
                iInteracaoBanco.iDadosAcao = aDadosAcao;
                iInteracaoBanco.insereAviso(iArgumento.ilTipoDestino,
                    WarningType.None, true, lsErroMensagem.ToString(), true);

                aDataRow["STATUS"] = ActionStatus.Warning;
                llRetorno = GeneralReturns.Warning;
            }
            else
            {
                aDadosAcao.isErro = lsErroMensagem.ToString();
                aDataRow["STATUS"] = ActionStatus.Error;
                llRetorno = GeneralReturns.Error;
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
                iProcessarAcao.inserirErro();
                aDataRow["NUMERO_TENTATIVAS"] = 0;
            }

            return llRetorno;
        }

        /// <summary>
        /// Maps a processing result onto the row. The company results and CompanyNotFound do not
        /// touch STATUS, so the row keeps the 0 it was read with and is picked up again; they clear
        /// ibAguardarSleep so the next pass starts without sleeping. Whatever the result, the
        /// receive sequential is then stored in the row and the send sequential is handed to
        /// insereSequencial.
        /// </summary>
        protected virtual void trataRetornoClausula(GeneralReturns llRetorno, DataRow aDataRow, DadosAcao aDadosAcao, DadosTabela aTabela, bool ab_clausula_reordenada)
        {
            switch (llRetorno)
            {
                case GeneralReturns.CompanyExistsOnDA:
                    // CODI_EMP is parsed from the row's text as an int, and the company's
                    // sequential code is renewed with atualizaCodigoEmpresa.
                    atualizaCodigoEmpresa(int.Parse(aDataRow["CODI_EMP"].ToString()));
                    aTabela.gravaLog("Código sequencial da empresa " + aDataRow["CODI_EMP"].ToString() + " atualizado");
                    ibAguardarSleep = false;
                    break;

                case GeneralReturns.CompanyAlterationNotFound:
                    alteraAcaoParaInclusaoEmpresa(aDataRow);
                    ibAguardarSleep = false;
                    break;

                case GeneralReturns.CompanyNotFound:
                    geraInclusaoEmpresa(aDadosAcao);
                    ibAguardarSleep = false;
                    break;
                case GeneralReturns.IgnoreAction:
                    // AuditorAsis keeps ignored rows pending so they come back on a later pass;
                    // every other destination marks them Ignore for good.
                    if (iArgumento.ilTipoDestino == DestinationType.AuditorAsis)
                        aDataRow["STATUS"] = ActionStatus.Pending;
                    else
                        aDataRow["STATUS"] = ActionStatus.Ignore;
                    break;
                case GeneralReturns.IntegraAbortActionConclusion:
                    // Outside the Checkpoint group this result leaves the row unchanged.
                    if (iArgumento.ilCodigoGrupo == ExecutionGroup.Checkpoint)
                    {
                        aDataRow["STATUS"] = ActionStatus.Success;
                        ibAguardarSleep = false;
                    }
                    break;
                case GeneralReturns.Success:
                    aDataRow["STATUS"] = ActionStatus.Success;
                    break;
                case GeneralReturns.Error:
                    // Garvelia errors go back to Pending for a retry instead of being recorded as
                    // Error.
                    if (iArgumento.ilTipoDestino == DestinationType.Garvelia)
                    {
                        aDataRow["STATUS"] = ActionStatus.Pending;
                    } else {
                        aDataRow["STATUS"] = ActionStatus.Error;
                        if (ab_clausula_reordenada)
                        {
                          aTabela.gravaLog("Erro ao enviar ação reordenada de código: " + aDadosAcao.ilCodigoAcao);
                        }
                        else { 
                          aTabela.gravaLog("Erro ao enviar ação de código: " + aDadosAcao.ilCodigoAcao);
                        }
                    }
                    break;
                case GeneralReturns.Warning:
                    aDataRow["STATUS"] = ActionStatus.Warning;
                    break;
                case GeneralReturns.None: //Usado quando espera ocorrer algo em outro grupo. Envio opcional (OnvioDocuments)
                    aDataRow["STATUS"] = ActionStatus.Pending;
                    aTabela.gravaLog("Grupo abortado devido a clausula: " + aDataRow["CLAUSULA"].ToString());
                    // The row stays pending, and for Payroll tables an extra action is queued by
                    // insereEnvioClausulaAdicional before the next pass.
                    insereEnvioClausulaAdicional(aDadosAcao, aTabela);
                    ibAguardarSleep = false;
                    break;
                default:
                    break;
            }// switch(llRetorno)

            // Runs for every result, even those the switch ignores, so the receive sequential set
            // during processing is saved with the row.
            aDataRow["SEQUENCIAL_GRUPO_RECEBIMENTO"] = aDadosAcao.ilSequencialGrupoRecebimento;
            iControleSequenciais.insereSequencial(aDadosAcao.ilSequencialGrupoEnvio);
        }//trataRetornoClausula

        /// <summary>
        /// Results that end a send pass without counting as errors: the explicit abort requests,
        /// the two company results that trataRetornoClausula repairs for a later pass, the
        /// comparison with 0 and, only in the Checkpoint group, IntegraAbortActionConclusion.
        /// nucleoProcessoThread also uses it, so a pass ending this way sleeps normally instead of
        /// waiting for errors to be cleared.
        /// </summary>
        public bool retornoDeveAbortarAcoes(GeneralReturns ai_retorno)
        {
            return (ai_retorno == GeneralReturns.AbortRequest 
                || ai_retorno == 0 
                || ai_retorno == GeneralReturns.AbortRequestDontVerifyRetry 
                || ai_retorno == GeneralReturns.AbortRequestWithoutWarning 
                || ai_retorno == GeneralReturns.CompanyExistsOnDA 
                || ai_retorno == GeneralReturns.CompanyAlterationNotFound 
                || (iArgumento.ilCodigoGrupo == ExecutionGroup.Checkpoint && ai_retorno == GeneralReturns.IntegraAbortActionConclusion));
        }
        //*** fim seção de metodos virtuais

        public bool atualizaCodigoEmpresa(long al_codigo_empresa)
        {
            // Gives the company's rows with STATUS 1 in GEATENDIMENTO_CODIGO_EMPRESA the next free
            // CODI_SEQ_ATENDIMENTO, one above the maximum over the whole table, or 1 when the
            // table is empty. Example: a maximum of 41 gives 42. Parse and update errors are
            // swallowed.
            StringBuilder lsSelect = new StringBuilder();
            bool lbRetorno = false;
            long lllCodigoAtendimento = 0;

            lsSelect.Append(" SELECT (COALESCE(MAX(CODI_SEQ_ATENDIMENTO),0) + 1) AS MAX_CODIGO ");
            lsSelect.Append(" FROM BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA ");

            using (DataTable loResult = iConexao.getDadosSelect(lsSelect.ToString(), "MaxCodiSEQAtendimento"))
            {
                try
                {
                    lllCodigoAtendimento = int.Parse(loResult.Rows[0]["MAX_CODIGO"].ToString());

                    StringBuilder loUpdate = new StringBuilder();
                    loUpdate.Append(" UPDATE BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA SET ");
                    loUpdate.Append(" CODI_SEQ_ATENDIMENTO = " + lllCodigoAtendimento);
                    loUpdate.Append(" WHERE STATUS = 1 AND CODI_EMP_CONTABIL = " + al_codigo_empresa);

                    iConexao.executaSQL(loUpdate.ToString());
                }
                catch
                {
                    lbRetorno = false;
                }
            }

            lbRetorno = true;

            return lbRetorno;
        }//atualizaCodigoEmpresa
               
        /// <summary>
        /// Default check: only Payroll and Publications tables are checked, against
        /// GEEMPRESAS_MODULOWEB.USA_DOMINIO_WEB.
        /// </summary>
        protected virtual bool verificaEmpresaHabilitada(DadosAcao aDadosAcao)
        {
            return verificaEmpresaHabilitada(aDadosAcao, ExecutionGroup.Payroll, ExecutionGroup.Publications, "USA_DOMINIO_WEB");
        }

        /// <summary>
        /// Builds a new InteracaoBanco on each call, so the value is read again for every row that
        /// is checked.
        /// </summary>
        protected bool isAtendimentoOnvio()
        {
            InteracaoBanco loInteracaoBanco = new InteracaoBanco(iConexao);
            return loInteracaoBanco.isAtendimentoOnvio();
        }

        /// <summary>
        /// Returns true without any query for tables outside the two groups and for actions with
        /// company 0. Otherwise the company needs asColunaUsa = 1; employee-portal tables get a
        /// second chance through GEEMPRE.USA_PORTAL_EMPREGADO, PublicacaoDranenexProcessos through
        /// the office-level module flag, and a non-zero filial must also have a
        /// CODI_EMP_ATENDIMENTO in FOFILIAIS.
        /// </summary>
        protected bool verificaEmpresaHabilitada(DadosAcao aDadosAcao, ExecutionGroup alCodigoGrupo, ExecutionGroup alCodigoGrupoPublicacao, string asColunaUsa)
        {
            StringBuilder lsSelect = new StringBuilder();
            bool lbRetorno = true;

            if (aDadosAcao.iDadosTabela.iExecutionGroup == alCodigoGrupo || aDadosAcao.iDadosTabela.iExecutionGroup == alCodigoGrupoPublicacao)
            {
                bool lbVerificarEmpresa = aDadosAcao.ilCodigoEmpresa != 0;
                bool lbVerificarFilial = aDadosAcao.ilIFilial != 0;
                if (lbVerificarEmpresa)
                {
                    lsSelect.Length = 0;
                    lsSelect.Append("SELECT 1 ");
                    lsSelect.Append("  FROM BETHADBA.GEEMPRESAS_MODULOWEB AS GEEMPRESAS_MODULOWEB ");
                    lsSelect.Append(" WHERE GEEMPRESAS_MODULOWEB." + asColunaUsa + " = 1 ");
                    lsSelect.Append("   AND GEEMPRESAS_MODULOWEB.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa.ToString());
                    using (DataTable loDataTable = iConexao.getDadosSelect(lsSelect.ToString(), "empresa_usa_da"))
                    {
                        lbRetorno = loDataTable.Rows.Count > 0;
                        // When isAtendimentoOnvio is false, EmpregadosOnvio and
                        // PublicacaoPortalEmpregado rows fail this first check but can still pass
                        // through the portal check just below.
                        if (!isAtendimentoOnvio())
                        {
                            if (aDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpregadosOnvio
                                || aDadosAcao.iDadosTabela.iTransferTables == TransferTables.PublicacaoPortalEmpregado)
                            {
                                lbRetorno = false;
                            }
                        }

                        //Envia os empregados que utilizam DA para o Onvio que não utilizam o portal no DA.
                        if ((!lbRetorno && aDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpregadosOnvio)
                        || (!lbRetorno && aDadosAcao.iDadosTabela.iTransferTables == TransferTables.PublicacaoPortalEmpregado))
                        {
                            lsSelect.Length = 0;
                            lsSelect.Append("SELECT 1 ");
                            lsSelect.Append("  FROM BETHADBA.GEEMPRE AS GEEMPRE ");
                            lsSelect.Append(" WHERE GEEMPRE.USA_PORTAL_EMPREGADO = 1 ");
                            lsSelect.Append("   AND GEEMPRE.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa.ToString());
                            using (DataTable loDataTablePortalEmpregado = iConexao.getDadosSelect(lsSelect.ToString(), "empresa_usa_portal_empregado"))
                            {
                                lbRetorno = loDataTablePortalEmpregado.Rows.Count > 0;
                            }
                        }
                        
                        //Envia as publicações que utilizam dranenex processos independente de utilizarem Domínio Web 
                        if ((!lbRetorno && aDadosAcao.iDadosTabela.iTransferTables == TransferTables.PublicacaoDranenexProcessos))
                        {
                            lsSelect.Length = 0;
                            // The office flag comes from the first row only and is read with
                            // bool.TryParse, so only text such as "True" or "false" is understood;
                            // any other text, or no row, gives false.
                            lsSelect.Append("SELECT GEONVIO_DADOS_SESSAO_COMPANY.POSSUI_MODULO_DRANENEX_PROCESSOS FROM BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY GEONVIO_DADOS_SESSAO_COMPANY");
                            using (DataTable loDataTableDranenexProcessos = iConexao.getDadosSelect(lsSelect.ToString(), "escritorio_usa_dranenex_processos"))
                            {
                                if (loDataTableDranenexProcessos.Rows.Count > 0)
                                {
                                    bool lbUsaDranenexProcessos;
                                    if (!bool.TryParse(loDataTableDranenexProcessos.Rows[0]["POSSUI_MODULO_DRANENEX_PROCESSOS"].ToString(), out lbUsaDranenexProcessos))
                                    {
                                        lbUsaDranenexProcessos = false;
                                    }
                                    lbRetorno = lbUsaDranenexProcessos;
                                }
                                else {
                                    lbRetorno = false;
                                }
                            }
                        }

                        // The filial check runs only when the company already passed, so it can
                        // turn true into false but never the reverse.
                        if (lbVerificarFilial)
                        {
                            if (lbRetorno)
                            {
                                lsSelect.Length = 0;
                                lsSelect.Append("SELECT 1 ");
                                lsSelect.Append("  FROM BETHADBA.FOFILIAIS AS FOFILIAIS");
                                lsSelect.Append(" WHERE FOFILIAIS.CODI_EMP_ATENDIMENTO IS NOT NULL ");
                                lsSelect.Append("   AND FOFILIAIS.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa.ToString());
                                lsSelect.Append("   AND FOFILIAIS.I_FILIAIS = " + aDadosAcao.ilIFilial.ToString());
                                using (DataTable loDataTableFilial = iConexao.getDadosSelect(lsSelect.ToString(), "filial_usa_da"))
                                {
                                    lbRetorno = loDataTableFilial.Rows.Count > 0;
                                }
                            }
                        }
                    }
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// The row stays pending with INCLUSAO_EMPRESA 1, so the next pass reads it again and
        /// carries the flag into DadosAcao.ilInclusaoEmpresa.
        /// </summary>
        public void alteraAcaoParaInclusaoEmpresa(DataRow aDataRow)
        {
            aDataRow["INCLUSAO_EMPRESA"] = 1;
            aDataRow["STATUS"] = ActionStatus.Pending;
        }

        /// <summary>
        /// For Payroll tables this queues a pending action for table code 37 whose clause holds the
        /// company code, with EMPRESA_USA_DA and INCLUSAO_EMPRESA set to 1 and the original action
        /// as ORIGEM_REENVIO_ACAO_ERRO; other groups insert nothing. Example: company 15 gives the
        /// clause {"clausula":[{"coluna":"codigo","valor":15}]} with CODI_EMP 15 and filial 0. A
        /// failed insert is swallowed.
        /// </summary>
        public virtual bool geraInclusaoEmpresa(DadosAcao aDadosAcao)
        {
            long llCodigoEmpresa = aDadosAcao.ilCodigoEmpresa;
            bool lbRetorno = false;

            if (aDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.Payroll)
            {
                try
                {
                    StringBuilder loInsert = new StringBuilder();
                    loInsert.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES (CLAUSULA,CODIGO_TABELA,ACAO,STATUS,SEQUENCIAL_GRUPO_ENVIO,SEQUENCIAL_GRUPO_RECEBIMENTO,CODI_EMP,ORDEM,ORIGEM_ACAO,DATA_INSERCAO, ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
                    loInsert.Append(" VALUES ('{\"clausula\":[{\"coluna\":\"codigo\",\"valor\":" + llCodigoEmpresa + "}]}'," + 37 + ",1," + 0 + ",NULL,NULL," + llCodigoEmpresa + ",0,0,CURRENT TIMESTAMP,1, " + aDadosAcao.ilCodigoAcao.ToString() + ",0,0,1,1);");
                    iConexao.executaSQL(loInsert.ToString());
                }
                catch
                {
                    lbRetorno = false;
                }
                lbRetorno = true;
            }
            else {
                lbRetorno = true;
            }
            
            return lbRetorno;
        }

        /// <summary>
        /// Called by executarLinhasAcoes after a pass in which at least one row went through
        /// trataRetornoClausula.
        /// </summary>
        private void avaliarBlocoExecucao()
        {
            // Only Garvelia has work after a batch; other destinations do nothing here.
            switch (iArgumento.ilTipoDestino)
            {
                case atendimento.Enums.DestinationType.Garvelia:
                    iOnvio.VerificarFila();
                    break;
            }
        }

        /// <summary>
        /// One-time sync in two stages, tracked by SINCRONIZADO and ATIVACAO_USUARIOS_CONCLUIDA,
        /// where a missing row counts as both false. Stage one asks the remote side for its
        /// backed-up companies, re-enables each matching local company, then activates users and
        /// records both stages as done. Stage two, reached on a later call once stage one is done,
        /// only activates users. Any exception is logged with the last company code read (0 if
        /// none) and leaves the flags as they were, so the sync runs again on a later pass.
        /// </summary>
        private void buscarEmpresasDA()
        {
            StringBuilder loExec;
            atendimento.Enums.XmlReturns lbRetorno;
            long llCodiEmp;
            long llCodigoAtendimento;
            long llPermitirCadastrarEmpregados;
            string lsRequisicao, lsRetorno, lsCondicaoAdicional, lsCnpj, lsCnpjEmp;
            bool lbExisteCodigoContabilNoDA;
            bool lbUsaDorleVexDA;

            loExec = new StringBuilder();

            llCodiEmp = 0;

            try
            {
                bool lbPrimeiroProcesso;
                bool lbSegundoProcesso;
                System.Xml.XmlNode loRoot;
                string lsClausulaManterUsuariosDorleVex;
                // Activates the web module for every active TIPO 1 user with access type S other
                // than user 1 whose web login and password are set and who is active in
                // GEPERMISSOES_USUARIO_ATENDIMENTO.
                lsClausulaManterUsuariosDorleVex = "\t\tUPDATE BETHADBA.USCONFUSUARIO AS USUARIOS ";
                lsClausulaManterUsuariosDorleVex += "\tINNER JOIN BETHADBA.GEPERMISSOES_USUARIO_ATENDIMENTO AS USUARIOS_ATENDIMENTO ";
                lsClausulaManterUsuariosDorleVex += "\t\t\tON (USUARIOS.USUARIO_MODULO_WEB = USUARIOS_ATENDIMENTO.USUARIO) ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   SET USUARIOS.USA_MODULO_WEB = 1 ";
                lsClausulaManterUsuariosDorleVex += "\t \t WHERE USUARIOS.I_CONFUSUARIO <> 1 ";
                lsClausulaManterUsuariosDorleVex += "\t\t   AND USUARIOS.TIPO = 1 ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS.USA_MODULO_WEB = 0 ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS.TIPO_ACESSO = 'S' ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS.SITUACAO = 1 ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS.USUARIO_MODULO_WEB IS NOT NULL ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS.SENHA_MODULO_WEB IS NOT NULL ";
                lsClausulaManterUsuariosDorleVex += "\t   \t   AND USUARIOS_ATENDIMENTO.ATIVO = 1;";
                
                using (DataTable lodtSincronizacao = iConexao.getDadosSelect("SELECT SINCRONIZADO, ATIVACAO_USUARIOS_CONCLUIDA FROM BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA", "Sincronia empresas"))
                {
                    if (lodtSincronizacao.Rows.Count > 0)
                    {
                        lbPrimeiroProcesso = System.Convert.ToBoolean(lodtSincronizacao.Rows[0]["SINCRONIZADO"]);
                        lbSegundoProcesso = System.Convert.ToBoolean(lodtSincronizacao.Rows[0]["ATIVACAO_USUARIOS_CONCLUIDA"]);
                    }
                    else
                    {
                        lbPrimeiroProcesso = false;
                        lbSegundoProcesso = false;
                    }
                }

                // When the licence does not allow this, the flags are marked done and the process is
                // not tried again. When the login fails, a sync not yet done stays pending for a
                // later cycle.
                if (isLiberacaoPermiteDA())
                {
                    if (RealizaLogin())
                    {
                        if (!lbPrimeiroProcesso)
                        {
                            gravarLog("Iniciando processo de sincronia das empresas e ativação dos usuários...", ExecutionGroup.None, TransferTables.EmpresaFolha);
                            lsCondicaoAdicional = "";
                            // The request carries the session ID and a fixed EMPRESASBACKUP tag
                            // whose spaces are already written as %20.
                            lsRequisicao = "ps_sessao=" + DadosSessao.isSessionID
                                         + "&ps_xml=" + "<root>"
                                         + "<EMPRESASBACKUP%20sequencial=\"0\"%20idgrupo=\"4\"%20idsequencial=\"0\"%20idprotocolo=\"0\"%20idtag=\"80\"%20idoperacao=\"0\"></EMPRESASBACKUP>"
                                         + "</root>";
                            lsRetorno = iControleRequisicao.getRequisicao(DadosSessao.isUrlAtendimento, lsRequisicao, true, false);
                            this.gravarLog("XML retornado pelo DA: " + lsRetorno, ExecutionGroup.None, TransferTables.EmpresaFolha);

                            //Verifica se foi retornado algo
                            if (!String.IsNullOrEmpty(lsRetorno))
                            {
                                System.Xml.XmlDocument loXmlRetorno = new System.Xml.XmlDocument();
                                loXmlRetorno.LoadXml(lsRetorno);
                                loRoot = loXmlRetorno.SelectSingleNode("root").SelectSingleNode("retorno");
                                //Verifica se alguma empresa foi retornada
                                if (loRoot != null && loRoot.HasChildNodes)
                                {
                                    //chamado 129395
                                    lbRetorno = UtilXmlReturns.TryParse(Convert.ToInt64(loRoot.Attributes["numero"].Value.ToString()), XmlReturns.Error);
                                    // The numero attribute is mapped to XmlReturns with Error as
                                    // the fallback; only RegistryNotFound and RequestOk act, so
                                    // any other answer leaves SINCRONIZADO unset and the request
                                    // is repeated on a later pass.
                                    switch (lbRetorno)
                                    {
                                        case XmlReturns.RegistryNotFound:
                                            loExec.Length = 0;
                                            // The remote side has no companies: both stages are
                                            // marked done at once by inserting the row (1, 1).
                                            loExec.Append("INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");
                                            iConexao.executaSQL(loExec.ToString());
                                            gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento. Nenhuma empresa retornada do DA.", ExecutionGroup.None, TransferTables.EmpresaFolha);
                                            break;
                                        case XmlReturns.RequestOk:
                                            loRoot = loRoot.SelectSingleNode("empresasbackup");
                                            foreach (System.Xml.XmlNode loEmpresa in loRoot.ChildNodes)
                                            {
                                                llCodigoAtendimento = System.Convert.ToInt64(loEmpresa.Attributes["codigoatendimento"].Value.ToString());
                                                llCodiEmp = System.Convert.ToInt64(loEmpresa.SelectNodes("codigocontabil")[0].InnerText.ToString());
                                                // A company must match both the contabil code
                                                // received and the code the database function
                                                // derives from its attendance code; a mismatch finds
                                                // no row, and the company is skipped.
                                                lsCondicaoAdicional = " WHERE CODI_EMP = " + llCodiEmp + " AND CODI_EMP = DSDBA.FG_GET_CODI_EMP_CONTABIL_DA(" + llCodigoAtendimento + ")";
                                                lbExisteCodigoContabilNoDA = false;
                                                lbUsaDorleVexDA = false;
                                                using (DataTable lodtEmpresaUsaDA = iConexao.getDadosSelect("SELECT USA_DOMINIO_WEB FROM BETHADBA.GEEMPRE " + lsCondicaoAdicional, "empresa"))
                                                {
                                                    lbExisteCodigoContabilNoDA = lodtEmpresaUsaDA.Rows.Count > 0;

                                                    if (lbExisteCodigoContabilNoDA)
                                                    {
                                                        lbUsaDorleVexDA = (lodtEmpresaUsaDA.Rows[0]["USA_DOMINIO_WEB"].ToString() == "1");
                                                    }
                                                }
                                                this.gravarLog("Empresa recebida de código atendimento " + llCodigoAtendimento +" e código contábil " + llCodiEmp  + ": Existe -> " + lbExisteCodigoContabilNoDA + " Usa DA -> " + lbUsaDorleVexDA, ExecutionGroup.None, TransferTables.EmpresaFolha);


                                                // Only companies that exist locally but do not yet
                                                // use the web module are updated. Each gets its own
                                                // batch, run at once, so companies already done stay
                                                // updated if a later one throws.
                                                if (lbExisteCodigoContabilNoDA && !lbUsaDorleVexDA)
                                                {
                                                    //Antigamente o da mandava o codi_seq_atendimento. Mas isso gerava um problema nas portarias onde empresas diferentes do mesmo cnpj mas de códigos diferentes recebiam o mesmo codigo.
                                                    //O portal faz o cálculo entre filiais e códigos sequencioais.
                                                    loExec.Length = 0;
                                                    loExec.Append("UPDATE BETHADBA.GEEMPRE SET USA_DOMINIO_WEB = 1" + lsCondicaoAdicional + "; ");
                                                    loExec.Append("UPDATE BETHADBA.GEEMPRESAS_MODULOWEB SET USA_DOMINIO_WEB = 1" + lsCondicaoAdicional + "; ");
                                                    llPermitirCadastrarEmpregados = System.Convert.ToInt64(loEmpresa.SelectNodes("permitircadastrarempregados")[0].InnerText.ToString());
                                                    lsCnpj = loEmpresa.SelectNodes("cnpj")[0].InnerText.ToString();
                                                    if (!String.IsNullOrEmpty(lsCnpj))
                                                    {
                                                        // Filiais are linked only when exactly one GEEMPRE
                                                        // row shares the first eight characters of the CNPJ;
                                                        // for example a CNPJ of 12345678000190 gives the
                                                        // root 12345678.
                                                        lsCnpjEmp = lsCnpj.Substring(0, 8);
                                                        loExec.Append("IF (SELECT COUNT(1) FROM BETHADBA.GEEMPRE WHERE LEFT( CGCE_EMP, 8 ) = '" + lsCnpjEmp.Replace("'", "''") + "') = 1 THEN");
                                                        loExec.Append("  UPDATE BETHADBA.FOFILIAIS ");
                                                        loExec.Append("     SET CODI_EMP_ATENDIMENTO = CODI_EMP, ");
                                                        loExec.Append("         PERMITE_CADASTRAR_EMPREGADOS_DORLEVEX = " + llPermitirCadastrarEmpregados  );
                                                        loExec.Append("   WHERE CODI_EMP = " + llCodiEmp + "; ");
                                                        loExec.Append("END IF;");
                                                    }
                                                    else {
                                                        gravarLog("CNPJ da empresa " + llCodiEmp + " retornado inválido.");
                                                    }
                                                    // Event tables are restored from their BACKUP copies
                                                    // only when the company has no events yet, and ON
                                                    // EXISTING SKIP leaves rows that are already there
                                                    // untouched.
                                                    loExec.Append("IF (SELECT COUNT(1) FROM BETHADBA.FOATENDIMENTO_EVENTOS" + lsCondicaoAdicional + ") = 0 THEN ");
                                                    loExec.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_BACKUP" + lsCondicaoAdicional + "); ");
                                                    loExec.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS_ITENS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_BACKUP" + lsCondicaoAdicional + "); ");
                                                    loExec.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_FILIAIS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_FILIAIS_BACKUP" + lsCondicaoAdicional + "); ");
                                                    loExec.Append("END IF;");
                                                    iConexao.executaSQL(loExec.ToString());
                                                    this.gravarLog("Comando executado para a empresa " + llCodiEmp + " - " + loExec, ExecutionGroup.None, TransferTables.EmpresaFolha);
                                                }
                                            }//foreach (XmlNode loEmpresa in loRoot.ChildNodes)
                                            // After the last company the manager user (TIPO 1,
                                            // I_CONFUSUARIO 1) is enabled, the other users are
                                            // activated and both stages are marked done by
                                            // inserting the row (1, 1).
                                            loExec.Length = 0;
                                            loExec.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1 WHERE TIPO = 1 AND I_CONFUSUARIO = 1; ");
                                            loExec.Append(lsClausulaManterUsuariosDorleVex);
                                            loExec.Append("INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");
                                            iConexao.executaSQL(loExec.ToString());
                                            this.gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento.", ExecutionGroup.None, TransferTables.EmpresaFolha);
                                            break;
                                    }// switch(lbRetorno)
                                }// if (loRoot != null && loRoot.HasChildNodes)
                            }// if (!String.IsNullOrEmpty(lsRetorno)) {
                        }// if (!lbPrimeiroProcesso)
                        else if (!lbSegundoProcesso)
                        {
                            gravarLog("Iniciando processo de ativação dos usuários...", ExecutionGroup.None, TransferTables.EmpresaFolha);
                            //Verifica se o gerente utiliza DA
                            bool lbGerenteUsaDA;
                            // Other users are activated only when the manager already uses the web
                            // module; the stage is marked done either way.
                            using (DataTable lodtEmpresaUsaDA = iConexao.getDadosSelect("SELECT 1 FROM BETHADBA.USCONFUSUARIO WHERE TIPO = 1 AND I_CONFUSUARIO = 1 AND USA_MODULO_WEB = 1", "Gerente utiliza DA"))
                            {
                                lbGerenteUsaDA = lodtEmpresaUsaDA.Rows.Count > 0;
                            }
                            loExec.Length = 0;
                            loExec.Append(lbGerenteUsaDA ? lsClausulaManterUsuariosDorleVex : "");
                            loExec.Append("UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");

                            iConexao.executaSQL(loExec.ToString());

                            this.gravarLog("Comando executado para concluir o processo de marcação os usuários ativos no Domínio atendimento. Gerente marcado para o Atendimento: " + lbGerenteUsaDA, ExecutionGroup.None, TransferTables.EmpresaFolha);
                        }
                    }
                    else {
                        // Login failed: when stage one is done, stage two is marked done without
                        // activating any user; otherwise nothing is written.
                        loExec.Length = 0;
                        if (lbPrimeiroProcesso)
                        {
                            loExec.Append("UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");
                        }
                        if (loExec.Length > 0)
                            iConexao.executaSQL(loExec.ToString());
                        this.gravarLog("Não foi possível realizar o login para efetuar o processo de sincronia das empresas e ativação dos usuários...", ExecutionGroup.None, TransferTables.EmpresaFolha);
                    }
                }
                else
                {
                    // The licence does not allow it: a missing stage one is recorded with the row
                    // (1, 1) as both stages done, otherwise only stage two is set.
                    if (!lbPrimeiroProcesso)
                    {
                        loExec.Length = 0;
                        loExec.Append("INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");
                    }
                    else {
                        loExec.Length = 0;
                        loExec.Append("UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");
                    }
                    iConexao.executaSQL(loExec.ToString());
                    this.gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento. Tipo da liberação não permite DA.", ExecutionGroup.None, TransferTables.EmpresaFolha);
                }
            }
            catch (Exception ex)
            {
                this.gravarLog("Ocorreu um erro na execução do processo de sincronia das empresas ao processar a empresa " + llCodiEmp + ": " + ex.Message + " - " + ex.StackTrace, ExecutionGroup.None, TransferTables.EmpresaFolha);
            }
        }//buscarEmpresasDA

        /// <summary>
        /// True only when both flags are set; a missing row or an unfinished stage one gives false,
        /// so nucleoProcessoThread keeps calling buscarEmpresasDA for the Global group.
        /// </summary>
        private bool isExecutouProcessoSincronia()
        {
            bool lbPrimeiroProcesso;
            bool lbSegundoProcesso;
            using (DataTable lodtSincronizacao = iConexao.getDadosSelect("SELECT SINCRONIZADO, ATIVACAO_USUARIOS_CONCLUIDA FROM BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA", "Sincronia empresas"))
            {
                if (lodtSincronizacao.Rows.Count > 0)
                {
                    lbPrimeiroProcesso = System.Convert.ToBoolean(lodtSincronizacao.Rows[0]["SINCRONIZADO"]);
                    lbSegundoProcesso = System.Convert.ToBoolean(lodtSincronizacao.Rows[0]["ATIVACAO_USUARIOS_CONCLUIDA"]);
                }
                else
                {
                    lbPrimeiroProcesso = false;
                    lbSegundoProcesso = false;
                }
            }

            if (lbPrimeiroProcesso)
                return lbSegundoProcesso;
            return false;
        }

        /// <summary>
        /// Compares parts of the session serial number with fixed codes: a 12-character serial uses
        /// its three characters from index 3, any other length uses four characters from index 3,
        /// and when that does not match, the first three characters are compared with a third code.
        /// </summary>
        private bool isLiberacaoPermiteDA()
        {
            string lsNumSerie;
            bool lbVerifica;
            if (DadosSessao.isNumeroSerie.Length == 12)
            {
                lsNumSerie = DadosSessao.isNumeroSerie.Substring(3, 3);
                lbVerifica = lsNumSerie.Equals("511");
            }
            else
            {
                lsNumSerie = DadosSessao.isNumeroSerie.Substring(3, 4);
                lbVerifica = lsNumSerie.Equals("1023");
            }

            if (!lbVerifica)
            {
                lbVerifica = DadosSessao.isNumeroSerie.Substring(0, 3).Equals("104");
            }

            return lbVerifica;
        }

        /// <summary>
        /// Delegates to ControleLogin with this thread's destination and connection; virtual so a
        /// derived thread can use its own rule.
        /// </summary>
        protected virtual bool verificaThreadPodeLogar()
        {
            return ControleLogin.verificaThreadPodeLogar(iArgumento.ilTipoDestino, iConexao);
        }
    }//class
} //namespace atendimento.Threads.Acao.Legado 
