/*
 * Processes receivement actions that are due. It reads the due rows in one select and, for each
 * row, sends a request through ControleRequisicaoOperationsRecebimento. The result of the request
 * is mapped to STATUS and related columns of the row. After each row the whole dataset is written
 * back to the database. The loop ends early when a request asks to wait for the next cycle or when
 * a stop flag is set. The return value is the result of the last row handled.
 */
using System;
using System.Data;
using atendimento.AtendimentoOnvio;
using atendimento.Enums;
using atendimento.Operations;

namespace atendimento.Threads.Acao.Onvio.Operation.Recebimento
{
    public class ThreadAcaoRecebimentoOperation : ThreadAcaoOperation
    {
        /// <summary>
        /// Only receivement groups are handled; any other ilTipo throws NotImplementedException.
        /// </summary>
        protected override GeneralReturns ProcessarAcao()
        {
            GeneralReturns retorno;
            if (iArgumento.ilTipo == ExecutionGroupType.receivement)
            {
                retorno = ProcessarAcaoRecebimento();
            }
            else
            {
                throw new NotImplementedException();
            }

            return retorno;
        }

        protected virtual GeneralReturns ProcessarAcaoRecebimento()
        {
            var retorno = GeneralReturns.Success;
            var liCodigoTabelaAtual = TransferTables.Indefinida;
            var abPararPorLoginInvalido = false;
            ibAguardarSleep = true;

            // The rows are read under Serializable, and the level drops to ReadUncommitted once
            // the dataset is filled, so the requests and updates in the loop run under
            // ReadUncommitted.
            alteraIsolationLevel(SybaseIsolationLevel.Serializable);
            var select = getSelectAcoes();
            using (var iDataSetAcoes = iConexao.getDataSetSelect(select, "ACOES"))
            {
                alteraIsolationLevel(SybaseIsolationLevel.ReadUncommitted);
                using (var acoesTableComplemento = iDataSetAcoes.Tables["ACOES"])
                {
                    foreach (DataRow acaoTable in acoesTableComplemento.Rows)
                    {
                        var tipoTabelaAcao = (TransferTables)acaoTable["CODIGO_TABELA"];
                        // Table data is reloaded only when the table code differs from the
                        // previous row. Rows are sorted by next query time first, so rows that
                        // alternate between tables cause repeated loads.
                        if (tipoTabelaAcao != liCodigoTabelaAtual) { carregarTabela(tipoTabelaAcao); }

                        var dadosAcao = lerDadosAcao(acaoTable);
                        dadosAcao.ibPermiteReenvio = false;

                        iGravaLogGeral.ilCodigoAcao = dadosAcao.ilCodigoAcao;
                        iGravaLogGeral.iiGrupo = dadosAcao.iDadosTabela.iExecutionGroup;
                        iGravaLogGeral.iiTabela = dadosAcao.iDadosTabela.iTransferTables;

                        dadosAcao.gravaLog("Inicio da tentativa de recebimento ação de código: " + dadosAcao.ilCodigoAcao);

                        var dadosTabela = getDadosTabela(tipoTabelaAcao);

                        var controleRequisicaoCompany = new ControleRequisicaoOperationsRecebimento(ibLegacy, dadosAcao, iConexao,
                            iControleStatusGrupo, iGravaLogGeral, iArgumento);

                        // waitSeconds is used only in the cancel and abort case below.
                        retorno = controleRequisicaoCompany.SendRequest(out var waitSeconds);

                        switch (retorno)
                        {
                            case GeneralReturns.Success:
                                acaoTable["STATUS"] = ActionStatus.Success;
                                break;
                            case GeneralReturns.Error:
                                acaoTable["STATUS"] = ActionStatus.Error;
                                InsertError(dadosAcao);
                                break;
                            // Both cases keep the row for a later query, set a custom wait from
                            // waitSeconds and store the attempt count. At 10 or more attempts, for
                            // example on the tenth, a warning is also inserted.
                            case GeneralReturns.CancelProcessingWaitNextCycle:
                            case GeneralReturns.AbortRequest:
                                acaoTable["STATUS"] = ActionStatus.PendingQuery;
                                ibAguardarCustomizado = true;
                                iiSegundosAguardarPersonalizado = waitSeconds;

                                acaoTable["NUMERO_TENTATIVAS"] = dadosAcao.ilNumeroTentativas;

                                if (dadosAcao.ilNumeroTentativas >= 10)
                                {
                                    insereAvisoErroNumeroTentativas(acaoTable, dadosAcao);
                                }
                                break;
                            case GeneralReturns.InvalidLogin:
                                acaoTable["STATUS"] = ActionStatus.PendingQuery;
                                break;
                            case GeneralReturns.WithoutAccessOnOnvio:
                                acaoTable["STATUS"] = ActionStatus.Success;
                                break;
                            // Decrements the attempt count held in dadosAcao, so this try is not
                            // counted in the value that preencherDadosResultantes and later code
                            // see.
                            case GeneralReturns.ProcessingNotStarted:
                                dadosAcao.ilNumeroTentativas--;
                                acaoTable["STATUS"] = ActionStatus.PendingQuery;
                                break;
                            case GeneralReturns.RecordNotFound:
                                acaoTable["STATUS"] = ActionStatus.Success;
                                break;
                            // Clears the operation location and sets the next query time to
                            // DateTime.MinValue with status Pending. Pending takes the row out of
                            // this thread's own select, which by default reads only PendingQuery
                            // rows.
                            case GeneralReturns.OperationNotFound:
                                dadosAcao.iOperationLocation = null;
                                dadosAcao.iDataHoraProximaConsultaOperation = null;
                                acaoTable["DATA_HORA_PROXIMA_CONSULTA_OPERATION"] = DateTime.MinValue;
                                acaoTable["OPERATION_LOCATION"] = "";
                                acaoTable["STATUS"] = ActionStatus.Pending;
                                break;

                            // Clears the remote GUID, the delete endpoint, the operation data and
                            // the update flag in both dadosAcao and the row. Status Pending
                            // likewise leaves the row out of this thread's select.
                            case GeneralReturns.ReinsertRecord:
                                dadosAcao.isEndPoint = null;
                                dadosAcao.iGuidOnvio = Guid.Empty;
                                dadosAcao.iOperationLocation = null;
                                dadosAcao.iDataHoraProximaConsultaOperation = null;
                                dadosAcao.ibAtualizacaoRegistro = false;

                                acaoTable["ATUALIZAR_REGISTRO"] = false;
                                acaoTable["GUID_ONVIO"] = Guid.Empty;
                                acaoTable["ENDPOINT_EXCLUSAO"] = "";
                                acaoTable["OPERATION_LOCATION"] = "";
                                acaoTable["DATA_HORA_PROXIMA_CONSULTA_OPERATION"] = DateTime.MinValue;
                                acaoTable["STATUS"] = ActionStatus.Pending;
                                break;

                            case GeneralReturns.ConflictedInsertion:
                                acaoTable["STATUS"] = ActionStatus.Pending;
                                break;

                            case GeneralReturns.FailedConflictedInsertion:
                                acaoTable["STATUS"] = ActionStatus.Error;
                                InsertError(dadosAcao);
                                break;

                            // An unrecognized result is stored as an error with a fixed message.
                            default:
                                acaoTable["STATUS"] = ActionStatus.Error;
                                dadosAcao.isErro = "Retorno Desconhecido.";
                                InsertError(dadosAcao);
                                break;
                        }

                        preencherDadosResultantes(acaoTable, dadosAcao);

                        try
                        {
                            // The whole dataset is written back after each row, so rows already
                            // handled are saved even if a later row stops the loop. A failed write
                            // is logged and turns this row's result into Error without stopping
                            // the loop.
                            iConexao.updateDataSet(iDataSetAcoes, "ACOES", select);
                        }
                        catch (Exception ex)
                        {
                            dadosAcao.gravaLog("Erro ao atualizar dados da ação processada:" + ex.Message + " - " + ex.StackTrace);
                            retorno = GeneralReturns.Error;
                        }

                        //Tem que ser assim, pois varios log's sao necessarios
                        dadosTabela.iGravaLog.ilCodigoAcao = 0;

                        // Stop flags are read after each row, so a stop leaves the remaining rows
                        // untouched until a later cycle.
                        abPararPorLoginInvalido = iArgumento.ibParar || iArgumento.ibPararComunicacaoOnvio;
                        if (retorno == GeneralReturns.CancelProcessingWaitNextCycle || abPararPorLoginInvalido)
                        {
                            //Para liberar o acesso a mesma para os outros dados
                            break;
                        }

                        liCodigoTabelaAtual = tipoTabelaAcao;
                    }
                }
            }

            // Success is returned when no row was due.
            return retorno;
        }

        /// <summary>
        /// This class calls it only with its defaults, so it selects PendingQuery rows in the
        /// default order.
        /// </summary>
        private String getSelectAcoes(ActionStatus[] aActionStatus = null, String asOrderBy = " ORDER BY ACOES.DATA_HORA_PROXIMA_CONSULTA_OPERATION, ACOES.ORDEM, ACOES.ORIGEM_ACAO DESC,ACOES.CODIGO")
        {
            var stringWhere = new System.Text.StringBuilder();
            var tmpOrderBy = "";
            var loStrings = new System.Collections.Generic.List<string>();

            getListaCodigosTabela();

            var whereQueries = "";

            //OBS: Troquei para usar arrays pois estava dando erro em requisição de De-Para por algum problema de comparação de enum com objetos nulos.
            if (aActionStatus == null)
            {
                aActionStatus = new[]
                {
                    ActionStatus.PendingQuery
                };
            }

            // The ACAO filter is always added. Each fragment keeps a leading or trailing space so
            // that the concatenated SQL stays separated.
            whereQueries = " AND ACOES.ACAO <> 4";
            tmpOrderBy = asOrderBy;

            foreach (var status in aActionStatus)
            {
                loStrings.Add(((int)status).ToString());
            }

            // Statuses go in as their integer values; for example, values 2 and 3 would give "2,3"
            // inside the IN clause.
            var lsStatusActions = String.Join(",", loStrings.ToArray());

            // Returns at most 50000 rows. The joins limit it to tables whose group has
            // TIPO_DESTINO 8, and the WHERE clause to rows whose next query time has passed.
            stringWhere.Append("SELECT TOP 50000 ACOES.CLAUSULA, ");
            stringWhere.Append("          ACOES.GUID_CONTABIL, ");
            stringWhere.Append("          ACOES.CODIGO, ");
            stringWhere.Append("          ACOES.CODIGO_TABELA, ");
            stringWhere.Append("          ACOES.ACAO, ");
            stringWhere.Append("          ACOES.STATUS, ");
            stringWhere.Append("          ACOES.ENDPOINT_EXCLUSAO, ");
            stringWhere.Append("          ACOES.CODI_EMP, ");
            stringWhere.Append("          ACOES.I_FILIAL, ");
            stringWhere.Append("          ACOES.NUMERO_TENTATIVAS, ");
            stringWhere.Append("          ACOES.EMPRESA_USA_DA, ");
            stringWhere.Append("          ACOES.DATA_HORA_ULTIMO_PROCESSAMENTO, ");
            stringWhere.Append("          ACOES.GUID_ONVIO, ");
            stringWhere.Append("          ACOES.GUID_CHAIN, ");
            stringWhere.Append("          ACOES.I_CONFUSUARIO, ");
            stringWhere.Append("          ACOES.REGISTRO_CONFLITADO, ");
            stringWhere.Append("          ACOES.ORDEM, ");
            stringWhere.Append("          ACOES.ORIGEM_ACAO, ");
            stringWhere.Append("          ACOES.CORE_ONVIO_ID, ");
            stringWhere.Append("          ACOES.DATA_HORA_PROXIMA_CONSULTA_OPERATION, ");
            stringWhere.Append("          ACOES.OPERATION_LOCATION, ");
            stringWhere.Append("          ACOES.ATUALIZAR_REGISTRO ");
            stringWhere.Append("FROM BETHADBA.GEATENDIMENTOACOES_ONVIO AS ACOES ");
            stringWhere.Append("     INNER JOIN bethadba.GEATENDIMENTOTABELASTRANSFERIR TABELAS ON ACOES.CODIGO_TABELA = TABELAS.CODIGO ");
            stringWhere.Append("     INNER JOIN bethadba.GEATENDIMENTOGRUPOEXECUCAO GRUPOS ON TABELAS.GRUPO = GRUPOS.CODIGO ");
            stringWhere.Append("WHERE ACOES.STATUS IN (" + lsStatusActions + ") ");
            stringWhere.Append("  AND GRUPOS.TIPO_DESTINO =  8");
            stringWhere.Append("  AND ACOES.DATA_HORA_PROXIMA_CONSULTA_OPERATION <= CURRENT TIMESTAMP ");
            stringWhere.Append(whereQueries);
            stringWhere.Append(tmpOrderBy);

            return stringWhere.ToString();
        }
    }
}
