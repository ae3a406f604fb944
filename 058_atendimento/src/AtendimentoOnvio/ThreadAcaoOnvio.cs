/*
 * Sends queued actions from BETHADBA.GEATENDIMENTOACOES_ONVIO to a remote service and writes each
 * outcome back onto its queue row. executarLinhasAcoes reads pending rows into a DataSet, turns
 * each row into a DadosAcaoOnvio with lerDadosAcao, and sends it through the shared
 * iProcessarAcao. The GeneralReturns result then picks a handler that sets STATUS, the retry count
 * or the remote keys, and may queue follow-up actions with direct SQL. Each row is written back
 * with updateDataSet before the next one is read, and the pass stops at the first error, abort or
 * stop request. RealizaLogin and inicializa pass the log, the connection and the thread arguments
 * into the ControleRequisicaoOnvio that sends the requests.
 */
using atendimento.Enums;
using atendimento.Threads.Acao.Legado;
using ConexoesDBODBC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Text;

namespace atendimento.AtendimentoOnvio
{
    /// <summary>
    /// Specialises ThreadAcao for the AtendimentoOnvio destination by replacing the processor and
    /// request controller and overriding the action loop, the login and the handling of individual
    /// results.
    /// </summary>
    public class ThreadAcaoOnvio : ThreadAcao
    {
        #region Construtores
        public ThreadAcaoOnvio()
            : base()
        {
            // The base fields are replaced here; RealizaLogin and inicializa cast
            // iControleRequisicao to ControleRequisicaoOnvio, so assigning any other type would
            // make those casts throw InvalidCastException.
            iProcessarAcao = new ProcessarAcaoOnvio();
            iControleRequisicao = new ControleRequisicaoOnvio();
        }

        #endregion

        #region Métodos
        /// <summary>
        /// Hands the general log and the connection to the request controller before calling
        /// efetuarLogin, waits through aguardarLogin, and reports success from the static
        /// ControleErro login flag.
        /// </summary>
        protected override bool RealizaLogin()
        {
            ((ControleRequisicaoOnvio)iControleRequisicao).iGravaLog = iGravaLogGeral;
            ((ControleRequisicaoOnvio)iControleRequisicao).iConexao = iConexao;
            ((ControleRequisicaoOnvio)iControleRequisicao).efetuarLogin(DestinationType.AtendimentoOnvio, false);
             // This check only writes the physical error log; the return value reads the flag
             // again after aguardarLogin, so an error raised while waiting still makes the login
             // fail.
             if (isOcorreuErroLogin())
             {
                ControleEventLog.of_incluir_logFisicoErro($@"Erro realizando login: {isErroLogin()}", ControleEventLog.DATACENTERERRO_SISTEMA, "");
             }
            ((ControleRequisicaoOnvio)iControleRequisicao).aguardarLogin();
            return !isOcorreuErroLogin();
        }

        /// <summary>
        /// Checks whether the action's company is enabled for either the OnvioPayroll or the
        /// OnvioPublication group, passing the USA_DOMINIO_WEB setting name to the base check.
        /// </summary>
        protected override bool verificaEmpresaHabilitada(DadosAcao aDadosAcao)
        {
            return verificaEmpresaHabilitada(aDadosAcao, ExecutionGroup.OnvioPayroll, ExecutionGroup.OnvioPublication, "USA_DOMINIO_WEB");
        }


        /// <summary>
        /// Pass 1 handles the DeleteLoadOrQueryKeys rows and pass 2 handles all other actions; pass
        /// 2 runs only when pass 1 ends with Success, so any abort or error during the initial
        /// loads holds back normal actions until the next call.
        /// </summary>
        protected override GeneralReturns executarLinhasAcoes()
        {
            GeneralReturns retorno = executarLinhasAcoes(1);
            if (retorno == GeneralReturns.Success)
            {
                retorno = executarLinhasAcoes(2);
            }

            return retorno;
        }

        /// <summary>
        /// Executa as ações das tabelas em questão
        /// </summary>
        /// <param name="aiTipoProcessamento"> 1 - Cargas Iniciais ;2 - Processamento Normal ;3 - Linhas limitadas</param>
        private GeneralReturns executarLinhasAcoes(int aiTipoProcessamento, long alCodigoAcaoLimitador = 0)
            {
                // Collects stop requests from iArgumento after handled rows, so the loop can end
                // even when the result itself would let it continue.
                bool lbParar = false;
                GeneralReturns retorno = GeneralReturns.Success;

                bool lbEmpresaHabilitada;
                DadosTabela lDadosTabela;
                DadosAcaoOnvio lDadosAcaoOnvio;

                // Starts true on every pass; handlers that queue follow-up work or reshape a row
                // for immediate resending set it false, and so does a completed limited pass.
                ibAguardarSleep = true;

                alteraIsolationLevel(SybaseIsolationLevel.Serializable);
                string sql = getSelectAcoes(aiTipoProcessamento, alCodigoAcaoLimitador);

                // The DataSet stays open for the whole loop because updateDataSet writes back the
                // changed rows of its "ACOES" table after each action, using the same select text.
                using (DataSet ds = iConexao.getDataSetSelect(sql, "ACOES"))
                {
                    alteraIsolationLevel(SybaseIsolationLevel.ReadUncommitted);
                    using (DataTable dt = ds.Tables["ACOES"])
                    {
                        // For passes 1 and 2 the rows arrive ordered by ORDEM, then ORIGEM_ACAO
                        // descending, then CODIGO; pass 3 orders them by CODIGO only.
                        foreach (DataRow row in dt.Rows)
                        {
                            lDadosAcaoOnvio = lerDadosAcao(row);

                            // The first Delete met in pass 2 ends that pass and starts a limited
                            // pass over every pending row with CODIGO up to the delete's code, in
                            // code order, so older actions go before the delete. Example: pending
                            // codes 100, 110, 120 (the delete) and 130 give a pass 3 over 100, 110
                            // and 120, while 130 waits for a later call.
                            if ((aiTipoProcessamento == 2) && (lDadosAcaoOnvio.ilAcao == ActionType.Delete))
                            {
                                // The limited pass reads its own DataSet, and since
                                // aiTipoProcessamento is 3 it cannot start another limited pass;
                                // the outer row is left unchanged and nothing is written for it
                                // here.
                                retorno = executarLinhasAcoes(3, lDadosAcaoOnvio.ilCodigoAcao);
                                if (retorno != GeneralReturns.Success)
                                      break;
                                ibAguardarSleep = false;
                                break;
                            }
                           

                             lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Inicio envio ação de código: " + lDadosAcaoOnvio.ilCodigoAcao);

                        // The table data is looked up again from the row, and its log object is
                        // handed to the processor for this action.
                        lDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(row["CODIGO_TABELA"]));
                        iProcessarAcao.iGravaLog = lDadosTabela.iGravaLog;
                        // The one iProcessarAcao instance is reused for every row, so its log and
                        // action must be set again before each processarLinhaAcao call.
                        iProcessarAcao.iDadosAcao = lDadosAcaoOnvio;

                        lbEmpresaHabilitada = verificaEmpresaHabilitada(lDadosAcaoOnvio);

                        // A disabled company's action is never sent: it is logged, EMPRESA_USA_DA
                        // is set to 0 and the result becomes Success, so validarRetorno runs with
                        // abEmpresaHabilitada false and sets the status without requiring remote
                        // ids.
                        if (lbEmpresaHabilitada)
                        {
                            retorno = iProcessarAcao.processarLinhaAcao(DestinationType.AtendimentoOnvio);
                        }
                        else
                        {
                            lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) +
                                "Ação de código: " + lDadosAcaoOnvio.ilCodigoAcao + " não enviada porque a empresa não usava o Domínio Atendimento no momento do processamento da ação.");
                            row["EMPRESA_USA_DA"] = 0;
                            retorno = GeneralReturns.Success;
                        }
                        // Each case exits only the switch, so every outcome reaches
                        // preencherDadosResultantes and updateDataSet; the check after the write
                        // decides whether the loop goes on.
                        switch (retorno)
                        {
                            // validarRetorno stores the returned remote keys and the final status,
                            // and may turn the result into an error once the retry limit is
                            // reached.
                            case GeneralReturns.Success:
                                retorno = validarRetorno(lDadosAcaoOnvio, row, aiTipoProcessamento, lbEmpresaHabilitada);
                                lbParar = iArgumento.ibParar;
                                break;

                            // Same as Success, except that STATUS is then forced to Success,
                            // overwriting whatever validarRetorno set, and the wait is cleared.
                            case GeneralReturns.IgnoreWaitOnSuccess:
                                retorno = validarRetorno(lDadosAcaoOnvio, row, aiTipoProcessamento, lbEmpresaHabilitada);
                                ibAguardarSleep = false;
                                row["STATUS"] = (int)ActionStatus.Success;
                                lbParar = iArgumento.ibParar;
                                break;
                            // Stores the attempt count, which lerDadosAcao already raised by one.
                            // Example: a stored 9 is read as 10, so this attempt reaches the limit
                            // and insereAvisoErroNumeroTentativas, bound to the OnvioPublication
                            // group, decides the result.
                            case GeneralReturns.AbortRequest:
                                row["NUMERO_TENTATIVAS"] = lDadosAcaoOnvio.ilNumeroTentativas;

                                if (lDadosAcaoOnvio.ilNumeroTentativas >= 10)
                                {
                                    retorno = insereAvisoErroNumeroTentativas(row, lDadosAcaoOnvio);
                                }

                                break;
                            // Counts attempts like AbortRequest, but at 10
                            // insereErroNumeroTentativas marks the row as Error with a final
                            // message instead of raising a warning.
                            case GeneralReturns.AbortRequestWithoutWarning:
                                row["NUMERO_TENTATIVAS"] = lDadosAcaoOnvio.ilNumeroTentativas;

                                if (lDadosAcaoOnvio.ilNumeroTentativas >= 10)
                                {
                                    retorno = insereErroNumeroTentativas(row, lDadosAcaoOnvio);
                                }
                                break;
                            // A missing record counts as done: the row is closed as Success.
                            case GeneralReturns.RecordNotFound:
                                row["STATUS"] = (int)ActionStatus.Success;
                                lbParar = iArgumento.ibParar;
                                break;
                            // Only tables whose body type is
                            // SimpleDtoWithIdAndDeletePathAndWarningMessage keep their returned
                            // keys through validarRetorno; for every table STATUS then becomes
                            // Warning, replacing any status validarRetorno wrote.
                            case GeneralReturns.Warning:
                                if (lDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                                {
                                    retorno = validarRetorno(lDadosAcaoOnvio, row, aiTipoProcessamento, lbEmpresaHabilitada);
                                }
                                row["STATUS"] = ActionStatus.Warning;
                                break;
                            // Queues an insert for the company and aborts the pass.
                            // NUMERO_TENTATIVAS is not written on this path, so waiting for a
                            // dependency does not use up retries.
                            case GeneralReturns.CompanyNotFound:
                                geraInclusaoEmpresa(lDadosAcaoOnvio);
                                ibAguardarSleep = false;
                                retorno = GeneralReturns.AbortRequest;
                                break;
                            // The row stays Pending, and an employee insert is queued with ORDEM 0
                            // so the employee can be sent before this action is tried again.
                            case GeneralReturns.EmployeeNotFound:
                                row["STATUS"] = (int)ActionStatus.Pending;
                                insereEnvioClausulaAdicional(lDadosAcaoOnvio, lDadosTabela);
                                ibAguardarSleep = false;
                                retorno = GeneralReturns.AbortRequest;
                                break;
                            // Clears the remote keys on the source record (alteraRegistroInclusao)
                            // and aborts; the queue row itself is left as it was.
                            case GeneralReturns.ReinsertRecord:
                                alteraRegistroInclusao(lDadosAcaoOnvio, lDadosTabela);
                                ibAguardarSleep = false;
                                retorno = GeneralReturns.AbortRequest;
                                break;
                            // On a 409 conflict, validarRetorno409 copies the existing remote id
                            // and delete path from the error body onto the row. If they are
                            // missing it returns None, or the limit result; None is not among the
                            // results that stop the loop, so the next row is processed.
                            case GeneralReturns.ConflictedInsertion:
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Conflito ao enviar a ação. " + lDadosAcaoOnvio.isErro);
                                retorno = validarRetorno409(lDadosAcaoOnvio, row, aiTipoProcessamento);
                                if (retorno != GeneralReturns.Success)
                                    break;
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Alterar registro da ação com os dados do Onvio para reenvio.");
                                // Writes the recovered remote keys onto the source record and
                                // leaves this row Pending, so the next attempt sends it with those
                                // keys.
                                alteraRegistroChavesOnvio(lDadosAcaoOnvio, lDadosTabela);
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Registro da ação atualizado com os dados do Onvio para reenvio.");
                                retorno = GeneralReturns.AbortRequest;
                                ibAguardarSleep = false;
                                row["STATUS"] = (int)ActionStatus.Pending;
                                break;
                            case GeneralReturns.MissingRequiredFields:
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Campos obrigatórios faltantes ao enviar a ação. " + lDadosAcaoOnvio.isErro);
                                // Queues inserts for the parent records of the empty required
                                // columns and aborts so this row is retried after them; if queuing
                                // fails the attempt is counted against the limit of 10.
                                if (gerarAcaoItensObrigatorios(lDadosAcaoOnvio))
                                {
                                    retorno = GeneralReturns.AbortRequest;
                                }
                                else
                                {
                                    lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Problema ao gerar ações de colunas obrigatórias.");
                                    row["NUMERO_TENTATIVAS"] = lDadosAcaoOnvio.ilNumeroTentativas;

                                    if (lDadosAcaoOnvio.ilNumeroTentativas >= 10)
                                    {
                                        retorno = insereAvisoErroNumeroTentativas(row, lDadosAcaoOnvio);
                                    }
                                }
                                break;
                            // Lack of access on the remote side is treated as a finished action.
                            case GeneralReturns.WithoutAccessOnOnvio:
                                retorno = GeneralReturns.Success;
                                row["STATUS"] = (int)ActionStatus.Success;
                                break;
                        
                            // For a conflict on a customised key, the row is turned into a Delete
                            // of the conflicting remote record and a copy of the original action
                            // is appended after it (gerarAcaoExclusao409); the copy is inserted by
                            // the updateDataSet call below.
                            case GeneralReturns.ConflictedInclusionByCustomizedKey:
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Conflito ao enviar a ação com chave customizada. " + lDadosAcaoOnvio.isErro);
                                retorno = validarRetorno409(lDadosAcaoOnvio, row, aiTipoProcessamento);
                                if (retorno != GeneralReturns.Success)
                                    break;
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Gerar registro da ação com os dados do Onvio para exclusão.");
                                gerarAcaoExclusao409(lDadosAcaoOnvio, dt, row);
                                lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Registro da ação gerado com os dados do Onvio para exclusão.");
                                retorno = GeneralReturns.AbortRequest;
                                ibAguardarSleep = false;
                                break;
                            // Leaves the row unchanged apart from the timestamp and GUIDs written
                            // below, and the loop then stops.
                            case GeneralReturns.AbortRequestDontVerifyRetry:
                                break;

                            default:
                                // STATUS comes from UtilActionStatus.TryParse on the result's
                                // numeric value, with ActionStatus.Error passed as the fallback.
                                row["STATUS"] = (int)UtilActionStatus.TryParse((int)retorno, ActionStatus.Error);
                                if (retorno == GeneralReturns.Error)
                                {
                                    lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Erro ao enviar ação: " + lDadosAcaoOnvio.isErro);
                                }
                                lbParar = iArgumento.ibParar;
                                break;
                        }

                        // Runs for every outcome, so DATA_HORA_ULTIMO_PROCESSAMENTO always shows
                        // the last time the row was handled.
                        preencherDadosResultantes(row,lDadosAcaoOnvio);

                        try
                        {
                            // A failed write-back is logged and turns the result into Error, which
                            // ends the loop, even when the action itself was sent.
                            iConexao.updateDataSet(ds, "ACOES", sql);
                        }
                        catch (Exception ex)
                        {
                            lDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Erro ao atualizar dados da ação processada:" + ex.Message + " - " + ex.StackTrace);
                            retorno = GeneralReturns.Error;
                        }
                        // Clears the action code on the table log so that entries written after
                        // this row are not tagged with it.
                        lDadosTabela.iGravaLog.ilCodigoAcao = 0;

                        // The ibPararComunicacaoOnvio flag is checked after every row, whatever
                        // the result.
                        lbParar = lbParar || iArgumento.ibPararComunicacaoOnvio;

                        // Error, AbortRequest, AbortRequestDontVerifyRetry and
                        // AbortRequestWithoutWarning end the pass; any other result goes on to the
                        // next row unless a stop was requested.
                        if (((retorno == GeneralReturns.Error)) || (retorno == GeneralReturns.AbortRequest) ||
                            (retorno == GeneralReturns.AbortRequestDontVerifyRetry) || (retorno == GeneralReturns.AbortRequestWithoutWarning) || lbParar)
                        {
                            break;
                        }
                        }
                    }
                }

                // The value returned is the last row's result, or Success for an empty queue; the
                // caller uses it to decide whether pass 2 runs.
                return retorno;
            }
        /// <summary>
        /// Binds the base warning routine to the OnvioPublication group for every table handled by
        /// this thread.
        /// </summary>
        protected override GeneralReturns insereAvisoErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao)
        {
            return insereAvisoErroNumeroTentativas(aDataRow, aDadosAcao, ExecutionGroup.OnvioPublication);
        }

        /// <summary>
        /// A função é utilizada caso seja atingida 10 tentativas de reenviar a ação por erro na resposta do Onvio.
        /// Ela insere a mensagem de erro o aviso de ação com erro.
        /// </summary>
        private GeneralReturns insereErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao)
        {
            // Uses the action's custom limit message when it has one; otherwise it writes the
            // default text followed by the original error.
            StringBuilder lsErro = new StringBuilder();
            GeneralReturns retorno = GeneralReturns.Success;

            if (string.IsNullOrEmpty(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes))
            {
                lsErro.Append("Número máximo de tentativas de envio da ação atingido, favor entrar em contato com suporte.");
                lsErro.Append(" Erro origem: " + aDadosAcao.isErro);
            }
            else
            {
                lsErro.Append(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes);
            }

            aDadosAcao.isErro = lsErro.ToString();
            // The row closes as Error, the execution group is flagged WithError, the processor
            // records the error, and the counter returns to 0, so a row set back to Pending later
            // starts counting from zero.
            aDataRow["STATUS"] = (int)ActionStatus.Error;
            retorno = GeneralReturns.Error;
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
            iProcessarAcao.inserirErro();
            aDataRow["NUMERO_TENTATIVAS"] = 0;

            return retorno;
        }

        /// <summary>
        /// Gives the log prefix for the processing type; any type other than 1, 2 or 3 gets an
        /// empty prefix.
        /// </summary>
        private string getDescricaoTipoExecucaoLinhasAcoes(int aiTipoProcessamento)
        {
            string ldDescricao = "";
            switch (aiTipoProcessamento)
            {
                case 1: //Processamento das ações de Cargas Iniciais
                    ldDescricao = "Processamento de cargas iniciais: ";
                    break;
                case 2: //Processamento normal
                    ldDescricao = "Processamento normal: ";
                    break;
                case 3://Processamento Limitador
                    ldDescricao = "Processamento de linhas limitadas: ";
                    break;
            }
            return ldDescricao;
        }

        /// <summary>
        /// Finds the newest successful Insert for the same table and GUID_CONTABIL that has both a
        /// remote id and a delete endpoint, and copies its GUID_ONVIO, ENDPOINT_EXCLUSAO and, when
        /// present, CORE_ONVIO_ID onto the action. It returns false when no such insert exists.
        /// </summary>
        private bool buscarDadosRetornadosOnvioAcaoInclusao(DadosAcaoOnvio aDadosAcaoOnvio)
        {
            StringBuilder lSelect = new StringBuilder();
            bool lbRetorno = false;

            lSelect.Append(" SELECT GUID_ONVIO, ENDPOINT_EXCLUSAO, CORE_ONVIO_ID");
            lSelect.Append("  FROM BETHADBA.GEATENDIMENTOACOES_ONVIO");
            lSelect.Append(" WHERE CODIGO_TABELA = " + (int)aDadosAcaoOnvio.iDadosTabela.iTransferTables);
            lSelect.Append("   AND GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "'");
            lSelect.Append("   AND ACAO = " + (int)ActionType.Insert);
            lSelect.Append("   AND STATUS = " + (int)ActionStatus.Success);
            lSelect.Append("   AND ENDPOINT_EXCLUSAO IS NOT NULL");
            lSelect.Append("   AND GUID_ONVIO IS NOT NULL");
            // Descending CODIGO puts the most recent matching insert in Rows[0].
            lSelect.Append(" ORDER BY CODIGO DESC");

            using (DataTable lDt = iConexao.getDadosSelect(lSelect.ToString(), "ACOES_INCLUSAO_CORRESPONDENTES"))
            {
                if (lDt.Rows.Count > 0)
                {
                    // The WHERE clause excludes null GUID_ONVIO, so only CORE_ONVIO_ID needs the
                    // DBNull check before its cast.
                    aDadosAcaoOnvio.iGuidOnvio = (Guid)lDt.Rows[0]["GUID_ONVIO"];
                    aDadosAcaoOnvio.isEndPoint = lDt.Rows[0]["ENDPOINT_EXCLUSAO"].ToString();
                    if (!(lDt.Rows[0]["CORE_ONVIO_ID"] is DBNull))
                    {
                        aDadosAcaoOnvio.iOnvioCoreId = (Guid)lDt.Rows[0]["CORE_ONVIO_ID"];
                    }
                    lbRetorno = true;
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// The default query selects only Pending rows, ordered by ORDEM, then ORIGEM_ACAO
        /// descending, then CODIGO.
        /// </summary>
        protected virtual string getSelectAcoes(int aiTipoProcessamento, long alCodigoAcaoLimitador = 0)
        {
            return getSelectAcoes(aiTipoProcessamento, ActionStatus.Pending, " ORDER BY ORDEM, ORIGEM_ACAO DESC, CODIGO", alCodigoAcaoLimitador);
        }

        protected string getSelectAcoes(int aiTipoProcessamento, ActionStatus aActionStatus, string asOrderBy, long alCodigoAcaoLimitador)
        {
            return getSelectAcoes(aiTipoProcessamento, new ActionStatus[] { aActionStatus }, asOrderBy, alCodigoAcaoLimitador);
        }

        /// <summary>
        /// Builds the queue query for up to 50000 rows. Statuses become an integer IN list; type 1
        /// keeps only DeleteLoadOrQueryKeys, type 2 keeps every other action, and type 3 keeps
        /// CODIGO up to the limiter in code order with no action filter. Any other type adds
        /// neither an action filter nor an ORDER BY.
        /// </summary>
        protected string getSelectAcoes(int aiTipoProcessamento, ActionStatus[] aActionStatus, string asOrderBy, long alCodigoAcaoLimitador)
            {
                StringBuilder lSelect = new StringBuilder();
                string lsOrder;
                string lsListaCodigosTabela;
                string lsAcao;
                List<string> liListaStrings = new List<string>();

                lsOrder = "";

                lsListaCodigosTabela = getListaCodigosTabela();
                lsAcao = "";
                switch (aiTipoProcessamento)
                {
                    case 1:
                        lsAcao = " AND ACAO = " + (int)ActionType.DeleteLoadOrQueryKeys;
                        lsOrder = asOrderBy;
                        break;
                    case 2:
                        lsAcao = " AND ACAO <> " + (int)ActionType.DeleteLoadOrQueryKeys;
                        lsOrder = asOrderBy;
                        break;
                    case 3:
                        lsAcao = " AND CODIGO <= " + alCodigoAcaoLimitador;
                        lsOrder = " ORDER BY CODIGO";
                        break;
                }

                foreach (ActionStatus liAction in aActionStatus)
                {
                    liListaStrings.Add(((int)liAction).ToString());
                }
                // Example: a single Pending status produces "STATUS IN (n)", where n is the enum's
                // integer value.
                string lsIn = String.Join(",", liListaStrings.ToArray());

                // Handlers assign GUID_ONVIO, ENDPOINT_EXCLUSAO, CORE_ONVIO_ID, EMPRESA_USA_DA and
                // REGISTRO_CONFLITADO by name, and gerarAcaoExclusao409 copies ORDEM, ORIGEM_ACAO
                // and I_FILIAL, so each must stay in this list or the DataRow indexer throws
                // ArgumentException.
                lSelect.Append("SELECT TOP 50000 CLAUSULA, GUID_CONTABIL, CODIGO, CODIGO_TABELA, ACAO, STATUS, ENDPOINT_EXCLUSAO, CODI_EMP, ");
                lSelect.Append("      I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, DATA_HORA_ULTIMO_PROCESSAMENTO, GUID_ONVIO, GUID_CHAIN, I_CONFUSUARIO, REGISTRO_CONFLITADO, ORDEM, ORIGEM_ACAO, CORE_ONVIO_ID");
                lSelect.Append(" FROM BETHADBA.GEATENDIMENTOACOES_ONVIO ");
                lSelect.Append("WHERE STATUS IN (" + lsIn + ") ");
                lSelect.Append("  AND CODIGO_TABELA IN(" + lsListaCodigosTabela + ")");
                lSelect.Append(lsAcao);
                lSelect.Append(lsOrder);

                return lSelect.ToString();
            }

        /// <summary>
        /// Maps a queue row into a DadosAcaoOnvio. Apart from GUID_CONTABIL, every column is
        /// converted without a null check, so a DBNull in any of them throws during the conversion.
        /// </summary>
        private DadosAcaoOnvio lerDadosAcao(DataRow aDataRow)
        {
            DadosAcaoOnvio lDadosAcao = new DadosAcaoOnvio();

            lDadosAcao.iDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(aDataRow["CODIGO_TABELA"]));

            if (!(aDataRow["GUID_CONTABIL"] is DBNull))
            {
                lDadosAcao.iGuidContabil = (Guid)aDataRow["GUID_CONTABIL"];
            }

            lDadosAcao.isClausula = aDataRow["CLAUSULA"].ToString();
            lDadosAcao.ilCodigoAcao = Convert.ToInt64(aDataRow["CODIGO"]);
            lDadosAcao.ilAcao = (ActionType)Convert.ToInt64(aDataRow["ACAO"]);
            lDadosAcao.isEndPoint = aDataRow["ENDPOINT_EXCLUSAO"].ToString();
            lDadosAcao.ilCodigoEmpresa = Convert.ToInt64(aDataRow["CODI_EMP"]);
            lDadosAcao.ilIFilial = Convert.ToInt64(aDataRow["I_FILIAL"]);
            // Counts the attempt now being made: a stored 0 becomes 1, and handlers write this
            // raised value back when an attempt fails.
            lDadosAcao.ilNumeroTentativas = Convert.ToInt64(aDataRow["NUMERO_TENTATIVAS"]) + 1;
            lDadosAcao.iiCodigoUsuario = Convert.ToInt32(aDataRow["I_CONFUSUARIO"]);
            lDadosAcao.ilStatus = (ActionStatus)Convert.ToInt64(aDataRow["STATUS"]);
            lDadosAcao.ibRegistroConflitado = Convert.ToBoolean(aDataRow["REGISTRO_CONFLITADO"]);

            // A Delete queued without an endpoint borrows the id and endpoint of its matching
            // successful Insert; the lookup runs only when the first two conditions hold, and the
            // values are written onto the row so updateDataSet saves them.
            if ((lDadosAcao.ilAcao == ActionType.Delete) && string.IsNullOrEmpty(lDadosAcao.isEndPoint) && buscarDadosRetornadosOnvioAcaoInclusao(lDadosAcao))
            {
                aDataRow["GUID_ONVIO"] = lDadosAcao.iGuidOnvio;
                aDataRow["ENDPOINT_EXCLUSAO"] = lDadosAcao.isEndPoint;
                if(lDadosAcao.iOnvioCoreId != Guid.Empty)
                {
                    aDataRow["CORE_ONVIO_ID"] = lDadosAcao.iOnvioCoreId;
                }
            }

            return lDadosAcao;
        }

        /// <summary>
        /// Empty GUIDs are skipped, so values already on the row are never overwritten with
        /// Guid.Empty.
        /// </summary>
        private void preencherDadosResultantes(DataRow aDataRow, DadosAcaoOnvio aDadosAcaoOnvio)
        {
            aDataRow["DATA_HORA_ULTIMO_PROCESSAMENTO"] = DateTime.Now;
            if (aDadosAcaoOnvio.iGuidChain != Guid.Empty)
            {
                aDataRow["GUID_CHAIN"] = aDadosAcaoOnvio.iGuidChain;
            }
            if (aDadosAcaoOnvio.iGuidContabil != Guid.Empty)
            {
                aDataRow["GUID_CONTABIL"] = aDadosAcaoOnvio.iGuidContabil;
            }
        }

        /// <summary>
        /// The controller receives the thread arguments only after the base initialisation has run.
        /// </summary>
        protected override void inicializa()
        {
            base.inicializa();
            ((ControleRequisicaoOnvio)iControleRequisicao).iArgumentosThread = iArgumento;
        }

        /// <summary>
        /// Only a fresh Insert or DeleteLoadOrQueryKeys (not a record update) with a return body,
        /// for an enabled company, must bring back remote keys. Every other case sets the status
        /// through getStatusRetornoValido and stores CORE_ONVIO_ID when one was returned.
        /// </summary>
        protected virtual GeneralReturns validarRetorno(DadosAcaoOnvio aDadosAcaoOnvio, DataRow lDataRow, int aiTipoProcessamento, bool abEmpresaHabilitada)
        {
            bool lbRetornoValido = false;
            GeneralReturns retorno = GeneralReturns.Success;

            if ((aDadosAcaoOnvio.ilAcao == ActionType.Insert) || 
                (aDadosAcaoOnvio.ilAcao == ActionType.DeleteLoadOrQueryKeys))
            {
                if (!aDadosAcaoOnvio.ibAtualizacaoRegistro)
                {
                    if (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType != ReturnBodyType.None)
                    {
                        if (abEmpresaHabilitada)
                        {
                            // Outside the publication group a non-empty GUID_ONVIO is required;
                            // the delete-path body types also require an endpoint.
                            if (aDadosAcaoOnvio.iDadosTabela.iExecutionGroup != ExecutionGroup.OnvioPublication)
                            {
                                if (aDadosAcaoOnvio.iGuidOnvio != Guid.Empty)
                                {
                                    lDataRow["GUID_ONVIO"] = aDadosAcaoOnvio.iGuidOnvio;
                                    lbRetornoValido = true;
                                }

                                if (lbRetornoValido && 
                                    (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePath ||
                                     aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage ||
                                     aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndHateos))
                                {
                                    if (!string.IsNullOrEmpty(aDadosAcaoOnvio.isEndPoint))
                                    {
                                        lDataRow["ENDPOINT_EXCLUSAO"] = aDadosAcaoOnvio.isEndPoint;
                                    }
                                    else
                                    {
                                        lbRetornoValido = false;
                                    }

                                    if (aDadosAcaoOnvio.iOnvioCoreId != Guid.Empty)
                                    {
                                        lDataRow["CORE_ONVIO_ID"] = aDadosAcaoOnvio.iOnvioCoreId;
                                    }
                                }
                            }
                            else
                            {
                                // In the publication group the returned id is stored as it comes,
                                // even if it is empty, and the return counts as valid.
                                lDataRow["GUID_ONVIO"] = aDadosAcaoOnvio.iGuidOnvio;
                                lbRetornoValido = true;
                            }

                            if (lbRetornoValido)
                            {
                                lDataRow["STATUS"] = getStatusRetornoValido(out retorno, aDadosAcaoOnvio);
                            }
                            else
                            {
                                // When data is missing, STATUS is left untouched and only the
                                // attempt count is stored, so the result stays Success and the
                                // loop goes on until the tenth attempt hits the limit.
                                aDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento)+"Retorno do Onvio com dados faltantes.");
                                lDataRow["NUMERO_TENTATIVAS"] = aDadosAcaoOnvio.ilNumeroTentativas;

                                if (aDadosAcaoOnvio.ilNumeroTentativas >= 10)
                                {
                                    retorno = insereAvisoErroNumeroTentativas(lDataRow, aDadosAcaoOnvio);
                                }
                            }
                        }
                        else
                        {
                            lDataRow["STATUS"] = getStatusRetornoValido(out retorno, aDadosAcaoOnvio);
                            if (aDadosAcaoOnvio.iOnvioCoreId != Guid.Empty)
                            {
                                lDataRow["CORE_ONVIO_ID"] = aDadosAcaoOnvio.iOnvioCoreId;
                            }
                        }
                    }
                    else
                    {
                        lDataRow["STATUS"] = getStatusRetornoValido(out retorno, aDadosAcaoOnvio);
                        if (aDadosAcaoOnvio.iOnvioCoreId != Guid.Empty)
                        {
                            lDataRow["CORE_ONVIO_ID"] = aDadosAcaoOnvio.iOnvioCoreId;
                        }
                    }
                }
                else
                {
                    lDataRow["STATUS"] = getStatusRetornoValido(out retorno, aDadosAcaoOnvio);

                    if (aDadosAcaoOnvio.iOnvioCoreId != Guid.Empty)
                    {
                        lDataRow["CORE_ONVIO_ID"] = aDadosAcaoOnvio.iOnvioCoreId;
                    }
                }
            }
            else
            {
                lDataRow["STATUS"] = getStatusRetornoValido(out retorno, aDadosAcaoOnvio);

                if (aDadosAcaoOnvio.iOnvioCoreId != Guid.Empty)
                {
                    lDataRow["CORE_ONVIO_ID"] = aDadosAcaoOnvio.iOnvioCoreId;
                }
            }

            return retorno; 
        }

        /// <summary>
        /// Hook for subclasses; this version always returns Success for both the status and the
        /// result.
        /// </summary>
        protected virtual ActionStatus getStatusRetornoValido(out GeneralReturns alRetorno, DadosAcaoOnvio aDadosAcaoOnvio)
        {
            alRetorno = GeneralReturns.Success;
            return ActionStatus.Success;
        }

        /// <summary>
        /// Reads iDadosErroOnvio.error directly, so both must be set whenever a conflict result is
        /// handled. It returns Success once the conflicting id, plus a delete path for the
        /// delete-path body types, has been stored and REGISTRO_CONFLITADO is set; otherwise it
        /// returns None, or the limit result.
        /// </summary>
        private GeneralReturns validarRetorno409(DadosAcaoOnvio aDadosAcaoOnvio, DataRow lDataRow, int aiTipoProcessamento)
        {
            bool lbRetornoValido = false;
            GeneralReturns retorno = GeneralReturns.None;
            Guid liIdOnvio;

            if (!string.IsNullOrEmpty(aDadosAcaoOnvio.iDadosErroOnvio.error.id))
            {
                try
                {
                    // new Guid throws FormatException on malformed text; the catch logs the id and
                    // maps it to Guid.Empty, which then fails validation.
                    liIdOnvio = new Guid(aDadosAcaoOnvio.iDadosErroOnvio.error.id);
                }
                catch
                {
                    aDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Retorno do Onvio com dados inconsistentes. id: " + aDadosAcaoOnvio.iDadosErroOnvio.error.id);
                    liIdOnvio = Guid.Empty;
                }

                if (liIdOnvio != Guid.Empty)
                {
                    if (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePath ||
                        aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndHateos ||
                        aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                    {
                        if (!string.IsNullOrEmpty(aDadosAcaoOnvio.iDadosErroOnvio.error.deletePath))
                        {
                            aDadosAcaoOnvio.iGuidOnvio = liIdOnvio;
                            aDadosAcaoOnvio.isEndPoint = aDadosAcaoOnvio.iDadosErroOnvio.error.deletePath;

                            lDataRow["GUID_ONVIO"] = aDadosAcaoOnvio.iGuidOnvio;
                            lDataRow["ENDPOINT_EXCLUSAO"] = aDadosAcaoOnvio.isEndPoint;
                            lDataRow["REGISTRO_CONFLITADO"] = true;

                            lbRetornoValido = true;
                        }
                    }
                    else
                    {
                        aDadosAcaoOnvio.iGuidOnvio = liIdOnvio;
                        lDataRow["GUID_ONVIO"] = aDadosAcaoOnvio.iGuidOnvio;
                        lDataRow["REGISTRO_CONFLITADO"] = true;

                        lbRetornoValido = true;
                    }
                }
            }

            if (lbRetornoValido)
            {
                retorno = GeneralReturns.Success;
            }
            else
            {
                aDadosAcaoOnvio.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Retorno do Onvio com dados faltantes após conflito com código 409.");
                lDataRow["NUMERO_TENTATIVAS"] = aDadosAcaoOnvio.ilNumeroTentativas;

                if (aDadosAcaoOnvio.ilNumeroTentativas >= 10)
                {
                    retorno = insereAvisoErroNumeroTentativas(lDataRow, aDadosAcaoOnvio);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Applies only to the OnvioPayroll group: it reads the company's GUID_CONTABIL, clears the
        /// company's remote keys, and calls the procedure that queues its action. If the select is
        /// empty, Rows[0] throws, the catch swallows it, and nothing is queued.
        /// </summary>
        public override bool geraInclusaoEmpresa(DadosAcao aDadosAcao)
        {
            StringBuilder lSqlGeraInclusao = new StringBuilder();
            bool retorno = false;
            if (aDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioPayroll)
            {
                try
                {
                    using (DataTable lDTEmpresa = iConexao.getDadosSelect("SELECT GUID_CONTABIL FROM BETHADBA.GEEMPRE WHERE CODI_EMP = " + aDadosAcao.ilCodigoEmpresa, "geraInclusaoEmpresa"))
                    {
                        Guid liGuid;
                        liGuid = (Guid)lDTEmpresa.Rows[0][0];
                        lSqlGeraInclusao.Append("UPDATE BETHADBA.GEEMPRE SET GUID_ONVIO = NULL, ENDPOINT_EXCLUSAO = NULL WHERE GUID_CONTABIL = '" + liGuid + "';");
                        // Both statements go in one executaSQL call, so the keys are cleared
                        // before the procedure queues the company action.
                        lSqlGeraInclusao.Append("CALL DSDBA.PG_ATENDIMENTO_INSERE_ACAO_ONVIO(82, 1, '" + liGuid + "', " + aDadosAcao.ilCodigoEmpresa + ");");
                        iConexao.executaSQL(lSqlGeraInclusao.ToString());
                    }
                }
                catch
                {
                    retorno = false;
                }
                retorno = true;
            }
            else
            {
                retorno = true;
            }
            return retorno;
        }

        /// <summary>
        /// Payroll-only: it re-runs the processor's select for the failing action to find the
        /// company and employee, clears the employee's remote keys, and queues an employee Insert
        /// unless the failing action is itself on the employee table. Any exception, such as an
        /// empty result or a missing column, is only logged.
        /// </summary>
        protected override void insereEnvioClausulaAdicional(DadosAcao aDadosAcao, DadosTabela aDadosTabela)
        {
            if (aDadosTabela.iExecutionGroup == ExecutionGroup.OnvioPayroll)
            {
                string lsSelectAcoes;
                long licodi_emp = 0;
                long liI_Empregados = 0;

                lsSelectAcoes = iProcessarAcao.iControleMontarSelect.montarSelect(false);

                using (DataTable lDTClausulas = iConexao.getDadosSelect(lsSelectAcoes, "EnviaEmpregadoAntes"))
                {
                    try
                    {
                        if (lDTClausulas.Columns.Contains("CODI_EMP") && !(lDTClausulas.Rows[0]["CODI_EMP"] is DBNull))
                        {
                            // int.Parse on the column text; a value outside the int range throws
                            // and is logged by the catch.
                            licodi_emp = int.Parse(lDTClausulas.Rows[0]["CODI_EMP"].ToString());
                        }
                        else if (lDTClausulas.Columns.Contains("CODI_EMP_ATENDIMENTO") && !(lDTClausulas.Rows[0]["CODI_EMP_ATENDIMENTO"] is DBNull))
                        {
                            licodi_emp = int.Parse(lDTClausulas.Rows[0]["CODI_EMP_ATENDIMENTO"].ToString());
                        }
                        else
                        {
                            aDadosTabela.gravaLog("Campo codi_emp e/ou codi_emp_atendimento não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao);
                        }
                        if (licodi_emp > 0)
                        {
                            liI_Empregados = int.Parse(lDTClausulas.Rows[0]["I_EMPREGADOS"].ToString());
                            Guid liGuid;

                            // The employee table carries its own GUID_CONTABIL, while other
                            // payroll tables expose the employee's GUID as
                            // GUID_CONTABIL_EMPREGADO.
                            if (aDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpregadosOnvio)
                            {
                                liGuid = (Guid)lDTClausulas.Rows[0]["GUID_CONTABIL"];
                            }
                            else
                            {
                                liGuid = (Guid)lDTClausulas.Rows[0]["GUID_CONTABIL_EMPREGADO"];
                            }

                            if (liI_Empregados > 0 && !(liGuid == Guid.Empty))
                            {
                                StringBuilder lsSqlInsert = new StringBuilder();
                                // Example: company 5 and employee 12 give
                                // {"clausula":[{"coluna":"codi_emp","valor":5},{"coluna":"i_empregados","valor":12}]}.
                                string lsClausulas = "{" + @"""clausula"":" + @"[{" + @"""coluna"":" + @"""codi_emp""," + @"""valor"":" + licodi_emp + @"}," + @"{" + @"""coluna"":" + @"""i_empregados""," + @"""valor"":" + liI_Empregados + @"}]}";
                                lsSqlInsert.Append("UPDATE BETHADBA.FOEMPREGADOS SET GUID_ONVIO = NULL, ENDPOINT_EXCLUSAO = NULL WHERE GUID_CONTABIL = '" + liGuid + "';");
                                if (aDadosAcao.iDadosTabela.iTransferTables != TransferTables.EmpregadosOnvio)
                                {
                                    lsSqlInsert.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES_ONVIO (CLAUSULA, CODIGO_TABELA, ACAO, CODI_EMP, ORDEM, I_FILIAL) ");
                                    lsSqlInsert.Append(" VALUES ('" + lsClausulas + "', " + (int)TransferTables.EmpregadosOnvio + ", " + (int)ActionType.Insert + ", " + licodi_emp + ", " + 0 + ", " + aDadosAcao.ilIFilial + ");");
                                }
                                iConexao.executaSQL(lsSqlInsert.ToString());
                            }
                            else
                            {
                                aDadosTabela.gravaLog("Campo i_empregados e/ou guid_empregado não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        aDadosTabela.gravaLog("Erro ao verificar dados da clausula de código " + aDadosAcao.ilCodigoAcao + ": " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Clears GUID_ONVIO, and ENDPOINT_EXCLUSAO for the delete-path body types, on the source
        /// record with the action's GUID_CONTABIL; errors are logged and not passed on.
        /// </summary>
        private void alteraRegistroInclusao(DadosAcaoOnvio aDadosAcaoOnvio, DadosTabela aTabela)
        {
            StringBuilder lSqlUpdate = new StringBuilder();
            try
            {
                lSqlUpdate.Append("UPDATE BETHADBA." + aDadosAcaoOnvio.iDadosTabela.isNomeTabela + " SET GUID_ONVIO = NULL");
                if (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePath ||
                    aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndHateos ||
                    aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                {
                    lSqlUpdate.Append(", ENDPOINT_EXCLUSAO = NULL");
                };
                lSqlUpdate.Append(" WHERE GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "';");
                iConexao.executaSQL(lSqlUpdate.ToString());
            }
            catch (Exception e)
            {
                aTabela.gravaLog("Erro ao alterar o registro de alteração para inclusão da ação de código " + aDadosAcaoOnvio.ilCodigoAcao + ": " + e.Message);
            }
        }

        /// <summary>
        /// Writes the recovered conflict id and, for the delete-path body types, the endpoint onto
        /// the source record. Single quotes in the endpoint are doubled, and a null endpoint is
        /// written as an empty string.
        /// </summary>
        private void alteraRegistroChavesOnvio(DadosAcaoOnvio aDadosAcaoOnvio, DadosTabela aTabela)
        {
            StringBuilder lSqlUpdate = new StringBuilder();
            try
            {
                lSqlUpdate.Append("UPDATE BETHADBA." + aDadosAcaoOnvio.iDadosTabela.isNomeTabela + " SET GUID_ONVIO = '" + aDadosAcaoOnvio.iGuidOnvio + "'");
                if (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePath ||
                    aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndHateos ||
                    aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                {
                    lSqlUpdate.Append(", ENDPOINT_EXCLUSAO = '" + (aDadosAcaoOnvio.isEndPoint ?? "").Replace("'", "''") + "'");
                };
                lSqlUpdate.Append(" WHERE GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "';");
                iConexao.executaSQL(lSqlUpdate.ToString());
            }
            catch (Exception e)
            {
                aTabela.gravaLog("Erro ao alterar o registro com as chaves do Onvio após conflito " + aDadosAcaoOnvio.ilCodigoAcao + ": " + e.Message);
            }
        }

        /// <summary>
        /// Appends a copy of the row with the same table, action, clause, company, ORDEM,
        /// ORIGEM_ACAO and filial, then turns the current row into a Pending Delete that uses the
        /// conflicting id and path stored just before. Because the loop then aborts, the delete and
        /// the re-sent copy are handled on later passes.
        /// </summary>
        private void gerarAcaoExclusao409(DadosAcaoOnvio aDadosAcaoOnvio, DataTable aDataTable, DataRow aDataRow)
        {
            DataRow lDataRow = aDataTable.NewRow();
            lDataRow["CODIGO_TABELA"] = aDataRow["CODIGO_TABELA"];
            lDataRow["ACAO"] = aDataRow["ACAO"];
            lDataRow["CLAUSULA"] = aDataRow["CLAUSULA"];
            lDataRow["CODI_EMP"] = aDataRow["CODI_EMP"];
            lDataRow["ORDEM"] = aDataRow["ORDEM"];
            lDataRow["ORIGEM_ACAO"] = aDataRow["ORIGEM_ACAO"];
            lDataRow["I_FILIAL"] = aDataRow["I_FILIAL"];
            aDataTable.Rows.Add(lDataRow);
            aDataRow["ACAO"] = (int)ActionType.Delete;
            aDataRow["STATUS"] = (int)ActionStatus.Pending;
        }

        /// <summary>
        /// Joins each empty column's GUID subquery, runs one select for all of them, and queues an
        /// Insert into each column's parent table. It returns true when the select finds no row,
        /// and false at the first failure; actions already queued remain.
        /// </summary>
        private bool gerarAcaoItensObrigatorios(DadosAcaoOnvio aDadosAcao)
        {
            int index;
            StringBuilder lsClausulaGuidContabil = new StringBuilder();
            string lsSqlSelect = "";
            bool lbRetorno;
            DataRow lDataRow;
            Guid liGuidContabil;

            ControleMontarSelectOnvio lcontrole = new ControleMontarSelectOnvio();
            lcontrole.iConexao = iConexao;
            lcontrole.iDadosAcao = aDadosAcao;
            lbRetorno = false;

            try
            {
                foreach (DadosColuna lDadosColuna in aDadosAcao.listaColunasObrigatoriasVazias)
                {
                    lsClausulaGuidContabil.Append(lDadosColuna.isSubQueryGuidContabil + ",");
                }
                // Drops the trailing comma. With no empty columns the length would be set to -1,
                // which throws and leads to false through the catch.
                lsClausulaGuidContabil.Length = lsClausulaGuidContabil.Length - 1;

                lsSqlSelect = lcontrole.montarSelectColunasObrigatorias(lsClausulaGuidContabil.ToString());

                using (DataTable lDTGuidContabil = iConexao.getDadosSelect(lsSqlSelect, "guid_contabil"))
                {
                    lbRetorno = true;
                    if (lDTGuidContabil.Rows.Count > 0)
                    {
                        lDataRow = lDTGuidContabil.Rows[0];
                        index = 0;
                        foreach (DadosColuna ldc in aDadosAcao.listaColunasObrigatoriasVazias)
                        {
                            // Result columns follow the list order, so column i holds the GUID for
                            // the i-th empty column; a DBNull value fails the cast and makes the
                            // method return false.
                            liGuidContabil = (Guid)lDataRow[index];
                            if (!gerarAcao(ldc.iiTabelaPai, liGuidContabil, aDadosAcao))
                            {
                                lbRetorno = false;
                                break;
                            }
                            index++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                aDadosAcao.isErro = "Erro ao gerar ações de colunas obrigatórias para a ação " + aDadosAcao.ilCodigoAcao + ": " + e.Message;
                aDadosAcao.iDadosTabela.gravaLog(aDadosAcao.isErro);
                lbRetorno = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Queues an Insert action whose clause filters on GUID_CONTABIL, written as "0x" plus the
        /// GUID's hex digits with its dashes removed. In the publication group the insert is
        /// skipped when a Pending or ProgressOnOnvio action with that GUID already exists; other
        /// groups always insert.
        /// </summary>
        private bool gerarAcao(int aiTabela, Guid aGuidContabil, DadosAcaoOnvio aDadosAcao)
        {
            string lsClausulas;
            StringBuilder lsSqlInsert = new StringBuilder();
            try
            {
                lsClausulas = "{" + @"""clausula"":" + @"[{" + @"""coluna"":" + @"""GUID_CONTABIL""," + @"""valor"":" + @"""0x" + aGuidContabil.ToString().Replace("-", "") + @"""}]}";

                string ifNaoExisteQueueTasksPublicacao;
                string endIf;
                if (aDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioPublication)
                {
                    ifNaoExisteQueueTasksPublicacao = "IF NOT EXISTS(SELECT 1 FROM BETHADBA.GEATENDIMENTOACOES_ONVIO WHERE GUID_CONTABIL = 0x" + aGuidContabil.ToString().Replace("-", "") + " AND STATUS IN (" + (int)ActionStatus.Pending + ", " + (int)ActionStatus.ProgressOnOnvio + ")) THEN ";
                    endIf = " END IF;";
                }
                else
                {
                    ifNaoExisteQueueTasksPublicacao = "";
                    endIf = ";";

                }


                lsSqlInsert.Append(ifNaoExisteQueueTasksPublicacao);
                lsSqlInsert.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES_ONVIO (GUID_CONTABIL, CLAUSULA, CODIGO_TABELA, ACAO, CODI_EMP, ORDEM, I_FILIAL, ORIGEM_ACAO) ");
                // ORIGEM_ACAO marks these rows as created for missing relationships, and ORDEM 0
                // is stored for them.
                lsSqlInsert.Append("VALUES ('" + aGuidContabil + "','" + lsClausulas + "', " + aiTabela + ", " + (int)ActionType.Insert + ", " + aDadosAcao.ilCodigoEmpresa + ", " + 0 + ", " + aDadosAcao.ilIFilial + ", " + (int)LogOrigin.LogOriginMissingRelationship + ")"); //ações gerada por Erro de Campos Obrigatórios
                lsSqlInsert.Append(endIf);
                iConexao.executaSQL(lsSqlInsert.ToString());
                return true;
            }
            catch (Exception e)
            {
                aDadosAcao.isErro = "Erro ao gerar ação de coluna obrigatória para a tabela " + aiTabela + " e ação " + aDadosAcao.ilCodigoAcao + ": " + e.Message;
                aDadosAcao.iDadosTabela.gravaLog(aDadosAcao.isErro);
                return false;
            }
        }

        /// <summary>
        /// Virtual wrappers around the static ControleErro state, so subclasses can supply their
        /// own login error source.
        /// </summary>
        protected virtual bool isOcorreuErroLogin()
        {
            return ControleErro.ibOcorreuErroLogin;
        }

        protected virtual string isErroLogin()
        {
            return ControleErro.isErroLogin;
        }
        #endregion
    }
}
