/*
 * Drains the Onvio action queue for a send execution group. It selects pending action rows and
 * dispatches each one to an initial-load, insert or delete handler. It then maps the handler's
 * result to the row's new STATUS and writes the row back before moving on. Initial loads run in a
 * first pass and all other actions in a second pass, which only starts when the first pass ends in
 * Success. The wait time and custom-wait flag it sets on the base class decide how long the thread
 * sleeps after the cycle.
 */
using atendimento.Enums;
using atendimento.Operations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Text;

namespace atendimento.Threads.Acao.Onvio.Operation.Envio
{
    public class ThreadAcaoEnvioOperation : ThreadAcaoOperation
    {
        #region Sobrecarga Operações
        /// <summary>
        /// Only send groups are handled; any other group type throws NotImplementedException.
        /// </summary>
        protected override GeneralReturns ProcessarAcao()
        {
            GeneralReturns lrRetorno;

            if (iArgumento.ilTipo == ExecutionGroupType.send)
            {
                lrRetorno = ProcessarAcaoEnvio();

            }
            else
                throw new NotImplementedException();

            return lrRetorno;

        }

        /// <summary>
		/// Processa as linhas de envio de dados
		/// </summary>
		private GeneralReturns ProcessarAcaoEnvio()
        {
            // Each pass returns the result of its last processed row, or Success when it selected
            // no rows. So a final Error or AbortRequest in the initial-load pass skips the normal
            // pass for this cycle.
            GeneralReturns lrRetorno = ProcessarAcaoEnvio(1);
            if (lrRetorno == GeneralReturns.Success)
                lrRetorno = ProcessarAcaoEnvio(2);

            return lrRetorno;
        }

        /// <summary>
		/// Processa as linhas de envio de dados
		/// </summary>
		/// <param name="aiTipoProcessamento">
		/// 1 - Carga Inicial
		/// 2 - Processos normais
		/// 3 - Processamento de linhas limitadas
		/// </param>
		protected virtual GeneralReturns ProcessarAcaoEnvio(Int32 aiTipoProcessamento)
        {
            GeneralReturns lrRetorno;
            ibAguardarSleep = true;
            lrRetorno = GeneralReturns.Success;
            string lsAcoesSQL;
            // Default wait in seconds used when a row goes back to Pending. Only the insert path
            // overwrites it, and the value carries over to later rows of the same pass.
            Int32 liRetryAfter = 300;

            // The queue read runs under serializable isolation; the level drops to read
            // uncommitted before the per-row handlers and updates run.
            alteraIsolationLevel(SybaseIsolationLevel.Serializable);

            lsAcoesSQL = getSelectAcoes(aiTipoProcessamento);

            using (DataSet lACOES = iConexao.getDataSetSelect(lsAcoesSQL, "ACOES"))
            {
                alteraIsolationLevel(SybaseIsolationLevel.ReadUncommitted);

                using (DataTable dtAcoes = lACOES.Tables["ACOES"])
                {

                    foreach (DataRow linha in dtAcoes.Rows)
                    {
                        // The attempt counter read here already includes the current attempt. For
                        // a delete without an endpoint, the row's GUID_ONVIO, ENDPOINT_EXCLUSAO
                        // and CORE_ONVIO_ID may be filled in from the matching finished insert.
                        AtendimentoOnvio.DadosAcaoOnvio lDadosAcao = lerDadosAcao(linha);
                        lDadosAcao.ibPermiteReenvio = false;
                        // The shared log object is tagged with this action's code, group and table
                        // so that later log lines and error records carry them.
                        iGravaLogGeral.ilCodigoAcao = lDadosAcao.ilCodigoAcao;
                        iGravaLogGeral.iiGrupo = lDadosAcao.iDadosTabela.iExecutionGroup;
                        iGravaLogGeral.iiTabela = lDadosAcao.iDadosTabela.iTransferTables;
                        lDadosAcao.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Inicio envio ação de código: " + lDadosAcao.ilCodigoAcao);

                        //dados da tabela
                        DadosTabela ldDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(linha["CODIGO_TABELA"]));
                        // Both load types share the initial-load handler; an unrecognized action
                        // type counts as Error and is recorded through InsertError below.
                        switch (lDadosAcao.ilAcao)
                        {
                            case ActionType.InitialLoad:
                            case ActionType.DeleteLoadOrQueryKeys:
                                lrRetorno = processaCargaInicial(lDadosAcao);
                                break;
                            case ActionType.Insert:
                                lrRetorno = processaEnvio(lDadosAcao, out liRetryAfter);
                                break;
                            case ActionType.Delete:
                                lrRetorno = processaExclusao(lDadosAcao);
                                break;
                            default:
                                lrRetorno = GeneralReturns.Error;
                                break;
                        }

                        switch (lrRetorno)
                        {
                            //caso tenha sucesso, enviar finalizado na integração
                            case GeneralReturns.Success:
                                // Inserts succeed as Posted rather than Finished, while loads and
                                // deletes finish directly.
                                linha["STATUS"] = lDadosAcao.ilAcao == ActionType.Insert ? ActionStatus.Posted : ActionStatus.Finished;
                                break;
                            //caso tenha erro
                            case GeneralReturns.CancelProcessingWaitNextCycle:
                            // A throttled or aborted row returns to Pending, the post-cycle wait
                            // switches to the retry-after seconds, and the incremented attempt
                            // count is stored.
                            case GeneralReturns.AbortRequest:
                                linha["STATUS"] = ActionStatus.Pending;
                                //caso TooManyRequests
                                ibAguardarCustomizado = true;
                                iiSegundosAguardarPersonalizado = liRetryAfter;

                                //Incrementar tentativas quando registro não é encontrado no saas
                                //pois aparentemente no saas Onvio o processamento dos registros insert, put e delete é assíncrono
                                //sendo assim alguns registros demoram para ficarem disponiveis via get na API devido a este processamento assíncrono mencionado
                                linha["NUMERO_TENTATIVAS"] = lDadosAcao.ilNumeroTentativas;
                                // Example: a row stored with 9 attempts is read as 10, so this
                                // branch marks it Error, records the failure and resets the stored
                                // count to 0. It also turns the result into Error, so this row
                                // does not end the loop early.
                                if (lDadosAcao.ilNumeroTentativas >= 10)
                                    lrRetorno = insereAvisoErroNumeroTentativas(linha, lDadosAcao);
                                break;
                            // Login failures leave the row Pending without touching the attempt
                            // count.
                            case GeneralReturns.InvalidLogin:
                                linha["STATUS"] = ActionStatus.Pending;
                                break;
                            // A delete with no known endpoint arrives here from processaExclusao
                            // and is closed as Success.
                            case GeneralReturns.RecordNotFound:
                                // REGISTROS NÃO ENCONTRADOS ERÃO DADOS COMO ENVIADOS
                                linha["STATUS"] = ActionStatus.Success;
                                break;
                            case GeneralReturns.Error:
                                linha["STATUS"] = ActionStatus.Error;
                                InsertError(lDadosAcao);
                                break;
                            default:
                                // Any other result is stored as Error with a fixed message, since
                                // no handler text is available for it.
                                linha["STATUS"] = ActionStatus.Error;
                                lDadosAcao.isErro = "Retorno Desconhecido.";
                                InsertError(lDadosAcao);
                                break;
                        }

                        // Copies GUIDs, endpoint, operation location and timestamps from the
                        // action back into the row before saving.
                        preencherDadosResultantes(linha, lDadosAcao);

                        try
                        {
                            // The whole data set is saved after each row, so changes made for
                            // earlier rows are already persisted if a later row fails. A failed
                            // save turns the result into Error, but the loop goes on.
                            iConexao.updateDataSet(lACOES, "ACOES", lsAcoesSQL);
                        }
                        catch (Exception ex)
                        {
                            lDadosAcao.gravaLog(getDescricaoTipoExecucaoLinhasAcoes(aiTipoProcessamento) + "Erro ao atualizar dados da ação processada:" + ex.Message + " - " + ex.StackTrace);
                            lrRetorno = GeneralReturns.Error;
                        }

                        // Clears the action code on the table's logger once the row is done.
                        ldDadosTabela.iGravaLog.ilCodigoAcao = 0L;

                        // Only a wait-next-cycle result or a stop request ends the pass early;
                        // errors move on to the next row.
                        if ((lrRetorno == GeneralReturns.CancelProcessingWaitNextCycle) || iArgumento.ibParar || iArgumento.ibPararComunicacaoOnvio)
                        {
                            break;
                        }

                    }
                }
            }
            return lrRetorno;
        }

        /// <summary>
        /// Runs the load or delete-load action with this thread's connection and shared logger and
        /// returns its result unchanged.
        /// </summary>
        protected virtual GeneralReturns processaCargaInicial(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            AtendimentoOnvio.AcaoCargaInicialOnvio lAcao = new AtendimentoOnvio.AcaoCargaInicialOnvio();
            lAcao.iConexao = iConexao;
            lAcao.iGravaLog = iGravaLogGeral;
            return lAcao.executar(aDadosAcaoOnvio);
        }

        /// <summary>
        /// Delegates the insert request to the send controller, which also reports how many seconds
        /// to wait before retrying.
        /// </summary>
        protected virtual GeneralReturns processaEnvio(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio, out int alRetryAfter)
        {
            ControleRequisicaoOperationsEnvio lControleRequisicoesEnvio =
                new ControleRequisicaoOperationsEnvio(ibLegacy, aDadosAcaoOnvio, iConexao, iControleStatusGrupo, iGravaLogGeral, iArgumento);
            return lControleRequisicoesEnvio.SendRequest(out alRetryAfter);
        }

        protected virtual GeneralReturns processaExclusao(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            GeneralReturns lRetorno = GeneralReturns.Error;
            //verifica se endpoint esta nulo ou vazio, caso sim, registro nao foi incluido e encerra processamento com sucesso
            if (String.IsNullOrEmpty(aDadosAcaoOnvio.isEndPoint))
                lRetorno = GeneralReturns.RecordNotFound;
            else
            {
                ControleRequisicaoOperationsExclusao lControleRequisicoesExclusao =
                    new ControleRequisicaoOperationsExclusao(ibLegacy, aDadosAcaoOnvio, iConexao, iControleStatusGrupo, iGravaLogGeral, iArgumento);
                // With an endpoint present, the delete controller's result is returned as is.
                lRetorno = lControleRequisicoesExclusao.SendRequest();
            }
            return lRetorno;
        }
        #endregion
        #region Methods Envio

        /// <summary>
        /// Gives the log prefix for a pass type; any value other than 1, 2 or 3 yields an empty
        /// prefix.
        /// </summary>
        private string getDescricaoTipoExecucaoLinhasAcoes(int aiTipoProcessamento)
        {
            string retorno = "";
            switch (aiTipoProcessamento)
            {
                case 1:
                    retorno = "Processamento de cargas iniciais: ";
                    break;
                case 2:
                    retorno = "Processamento normal: ";
                    break;
                case 3:
                    retorno = "Processamento de linhas limitadas: ";
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Builds the queue query for a pass. It selects rows whose STATUS is in the given list
        /// (Pending when none is given) and whose table belongs to this thread's table list, capped
        /// at 50000 rows.
        /// </summary>
        protected string getSelectAcoes(Int32 aiTipoProcessamento, ActionStatus[] aActionStatus = null, string asOrderBy = " ORDER BY ORDEM, ORIGEM_ACAO DESC, CODIGO")
        {
            StringBuilder lsbAcao = new StringBuilder();
            String lsStatus, lsCodigosEntidades;
            String lsAsOrderBy = "";
            List<string> lsbTagAcaoStatus = new List<string>();
            string lsWhereCargaInicial = "";
            lsStatus = "";
            lsCodigosEntidades = getListaCodigosTabela();

            if (aActionStatus == null)
            {
                aActionStatus = new ActionStatus[] { ActionStatus.Pending };
            }

            // Type 1 selects only initial loads and type 2 everything else, both ordered. Type 3
            // or any other value adds no action filter and no ORDER BY.
            switch (aiTipoProcessamento)
            {
                case 1:  // Cargas iniciais
                    lsWhereCargaInicial = " AND ACAO = " + (int)ActionType.InitialLoad;
                    lsAsOrderBy = asOrderBy;
                    break;
                case 2:  // Processa linhas normais
                    lsWhereCargaInicial = " AND ACAO <> " + (int)ActionType.InitialLoad;
                    lsAsOrderBy = asOrderBy;
                    break;
            }

            // Each status becomes its integer value, and the values are joined by commas, so two
            // statuses give an IN list of two integers.
            foreach (ActionStatus lActionStatus in aActionStatus)
            {
                lsbTagAcaoStatus.Add(((int)lActionStatus).ToString());
            }
            lsStatus = String.Join(",", lsbTagAcaoStatus.ToArray());

            // Monta a SQL para buscar as ações
            lsbAcao.Append("SELECT TOP 50000 CLAUSULA, GUID_CONTABIL, CODIGO, CODIGO_TABELA, ACAO, STATUS, ENDPOINT_EXCLUSAO, CODI_EMP, ");
            lsbAcao.Append("      I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, DATA_HORA_ULTIMO_PROCESSAMENTO, GUID_ONVIO, GUID_CHAIN, I_CONFUSUARIO, REGISTRO_CONFLITADO, ORDEM, ORIGEM_ACAO, CORE_ONVIO_ID, DATA_HORA_PROXIMA_CONSULTA_OPERATION, OPERATION_LOCATION, ATUALIZAR_REGISTRO");
            lsbAcao.Append(" FROM BETHADBA.GEATENDIMENTOACOES_ONVIO ");
            lsbAcao.Append("WHERE STATUS IN (" + lsStatus + ") ");
            lsbAcao.Append("  AND CODIGO_TABELA IN(" + lsCodigosEntidades + ")");
            lsbAcao.Append(lsWhereCargaInicial);
            lsbAcao.Append(lsAsOrderBy);

            return lsbAcao.ToString();
        }
        #endregion
    }

}
