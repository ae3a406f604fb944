/*
 * Reads queued export actions in the PendingQuery status, runs one query request per action and
 * writes each outcome back to the same rows. ProcessarFila accepts only the receivement execution
 * group and hands off to ProcessarExportacao. That method loads the rows selected by
 * MontarConsultaAcoes into a DataSet, turns each row into an action with the inherited CriarAcao
 * and passes it to a RequisicaoOperacaoConsulta processor. The return code sets the row's new
 * status, its retry count or a reset of stored fields, and then AtualizarLinhaAcao and
 * UpdateDataSet save the DataSet. The loop stops early on a wait-next-cycle result or when the run
 * is stopped or flagged as failing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using atendimento.Enums;

namespace 꽇
{
    /// <summary>
    /// Concrete queue for the export side; waiting, action building and error registration come
    /// from the base class.
    /// </summary>
    public class ExportacaoFilaStatus : 꽷.FilasImportacaoExportacao
    {
        /// <summary>
        /// Any other execution group type throws NotSupportedException instead of returning a code,
        /// so callers must only schedule this queue for the receivement group.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarFila()
        {
            atendimento.Enums.GeneralReturns ret;
            if (Argumento.TipoGrupoExecucao() == atendimento.Enums.ExecutionGroupType.receivement)
            {
                ret = ProcessarExportacao();
            }
            else
            {
                throw new NotSupportedException();
            }
            return ret;
        }

        /// <summary>
        /// Returns the code of the last processed row, or the code that ended the loop early; with
        /// no rows it returns Success.
        /// </summary>
        protected virtual atendimento.Enums.GeneralReturns ProcessarExportacao()
        {
            atendimento.Enums.GeneralReturns ret;
            // Starts as Indefinida, so the first row always differs from it and always triggers
            // ExecutaThread.
            TransferTables tabelaAnterior = TransferTables.Indefinida;
            string sql;
            bool cancela = false;
            // Reset on every pass so that Aguardar waits again after this run unless something
            // clears the flag.
            AguardarSleep = true;

            ret = atendimento.Enums.GeneralReturns.Success;
            // The selection runs under ReadCommitted, and the per-row work below runs under
            // ReadUncommitted.
            base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadCommitted);
            // Passing null keeps PendingQuery as the only selected status; the explicit order
            // clause replaces the method's default ordering.
            sql = MontarConsultaAcoes(null, a.gv.꽶꼣());
            var odbc = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = sql,
                TableName = a.gv.꽹꾌()
            };

            using (DataSet dados = Conexao.GetDataSet(odbc))
            {
                base.AlteraIsolationLevel(atendimento.Enums.SybaseIsolationLevel.ReadUncommitted);
                using (DataTable tabela = dados.Tables[a.gv.꽹꾌()])
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        var tabelaAtual = (TransferTables)linha[a.gv.꽫꽩()];

                        // ExecutaThread runs only when the table code changes from one row to the
                        // next, so rows for the same table share one call.
                        if (tabelaAtual != tabelaAnterior)
                        {
                            base.ExecutaThread(tabelaAtual);
                        }
                        // CriarAcao already adds one to the stored attempt count, so Tentativas
                        // below includes the current try.
                        var acao = base.CriarAcao(linha);
                        // Resend starts disabled and is switched on only in the retry branches, so
                        // requests registered for plain errors record resend as 0.
                        acao.DefinirPermiteReenvio(false);
                        LogGeral.DefinirCodigoAcao(((꽀.DadosAcaoServico)acao).CodigoAcao());
                        LogGeral.DefinirGrupo(((꽀.DadosAcaoServico)acao).Tabela().Grupo());
                        LogGeral.DefinirTabela(((꽀.DadosAcaoServico)acao).Tabela().Tabela());
                        acao.DefinirFiltro(a.gv.꽶꼮() + ((꽀.DadosAcaoServico)acao).CodigoAcao().ToString());

                        var controle = GetDadosTabela(tabelaAtual);
                        // A new processor is built per row, sharing the connection, group status
                        // control, log and arguments with this thread.
                        var processador = new 꽋.RequisicaoOperacaoConsulta(modoAlternativo, acao, Conexao, ControleStatusGrupo, LogGeral, Argumento);

                        int tempoEspera;
                        // tempoEspera is used only by the abort/cancel branch, where it becomes
                        // the next sleep length.
                        ret = processador.꽀(out tempoEspera);

                        switch (ret)
                        {
                            // The row goes back to PendingQuery so it is picked up again, and the
                            // result becomes CancelProcessingWaitNextCycle so the loop breaks
                            // after this row is saved.
                            case atendimento.Enums.GeneralReturns.RateLimitExceeded:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.PendingQuery;
                                acao.DefinirFiltro(global::꽫.GarveLiaCircuitBreaker.GarveLiaApiIdleErrorMessage());
                                ret = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                                break;
                            case atendimento.Enums.GeneralReturns.Success:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Success;
                                break;
                            case atendimento.Enums.GeneralReturns.Error:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Error;
                                RegistrarRequisicao(acao);
                                break;
                            // For a plain abort the loop continues with the next row, while
                            // CancelProcessingWaitNextCycle also ends the loop after saving.
                            case atendimento.Enums.GeneralReturns.AbortRequest:
                            case atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.PendingQuery;
                                // Makes Aguardar sleep for the processor's wait time instead of
                                // the group-based default.
                                usarTempoEsperaRetorno = true;
                                tempoEsperaRetorno = tempoEspera;
                                // Stores the incremented count; for example, a stored 2 becomes 3
                                // here and is read as 3 on the next pass.
                                linha[a.gv.꽫꽦()] = ((꽀.DadosAcaoServico)acao).Tentativas();
                                acao.DefinirPermiteReenvio(true);

                                // Caso já exceda um número pré-definido de tentativas, comentaremos a ação
                                if (((꽀.DadosAcaoServico)acao).Tentativas() > 3)
                                {
                                    ((꽀.DadosAcaoServico)acao).DefinirSituacao(a.gv.꽶꾗());
                                    // Past the limit of 3: a stored 3 gives Tentativas 4, and
                                    // RegistrarErroAcao marks the row Error, registers a request
                                    // with resend 1 and resets the stored count to 0.
                                    RegistrarErroAcao(linha, acao);
                                }
                                break;
                            // Login and not-started results get a larger limit of 10 attempts
                            // before they become errors, and they do not change the wait time.
                            case atendimento.Enums.GeneralReturns.InvalidLogin:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.PendingQuery;
                                linha[a.gv.꽫꽦()] = ((꽀.DadosAcaoServico)acao).Tentativas();
                                acao.DefinirPermiteReenvio(true);

                                // Caso já exceda um número pré-definido de tentativas, comentaremos a ação
                                if (((꽀.DadosAcaoServico)acao).Tentativas() > 10)
                                {
                                    ((꽀.DadosAcaoServico)acao).DefinirSituacao(a.gv.꽶꾗());
                                    // With a stored count of 10 the current try is 11, which
                                    // exceeds the limit and converts the row to an error.
                                    RegistrarErroAcao(linha, acao);
                                }
                                break;
                            // This result and RecordNotFound below both close the row as Success
                            // without registering a request.
                            case atendimento.Enums.GeneralReturns.WithoutAccessOnOnvio:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Success;
                                break;
                            case atendimento.Enums.GeneralReturns.ProcessingNotStarted:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.PendingQuery;
                                linha[a.gv.꽫꽦()] = ((꽀.DadosAcaoServico)acao).Tentativas();
                                acao.DefinirPermiteReenvio(true);

                                // Caso já exceda um número pré-definido de tentativas, comentaremos a ação
                                if (((꽀.DadosAcaoServico)acao).Tentativas() > 10)
                                {
                                    ((꽀.DadosAcaoServico)acao).DefinirSituacao(a.gv.꽶꾗());
                                    RegistrarErroAcao(linha, acao);
                                }
                                break;
                            case atendimento.Enums.GeneralReturns.RecordNotFound:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Success;
                                break;
                            // The row goes back to Pending with its operation data cleared, which
                            // takes it out of the PendingQuery status this query selects.
                            case atendimento.Enums.GeneralReturns.OperationNotFound:
                                acao.DefinirOperationLocation((string)null);
                                acao.DefinirDataHoraProximaConsultaOperation((System.DateTime?)null);
                                // Written to the row directly because AtualizarLinhaAcao copies
                                // only non-empty values and would leave the old next-query time
                                // and location in place.
                                linha[a.gv.꽹꽚()] = System.DateTime.MinValue;
                                linha[a.gv.꽹꽝()] = a.gv.꽵();
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Pending;
                                break;
                            // Clears the endpoint, GUID, operation data and update flag in both
                            // the action and the row, and sets the row back to Pending so the
                            // record can be sent again.
                            case atendimento.Enums.GeneralReturns.ReinsertRecord:
                                acao.DefinirEndPoint((string)null);
                                acao.DefinirGuidOnvio(System.Guid.Empty);
                                acao.DefinirOperationLocation((string)null);
                                acao.DefinirDataHoraProximaConsultaOperation((System.DateTime?)null);
                                acao.DefinirAtualizacaoRegistro(false);
                                // AtualizarLinhaAcao later writes this flag again as 0 from the
                                // action, so both steps agree.
                                linha[a.gv.꼣꼫()] = false;
                                linha[a.gv.꼨꽣()] = System.Guid.Empty;
                                linha[a.gv.꽹꽞()] = a.gv.꽵();
                                linha[a.gv.꽹꽝()] = a.gv.꽵();
                                linha[a.gv.꽹꽚()] = System.DateTime.MinValue;
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Pending;
                                break;
                            // A conflicted insertion goes back to Pending, while a failed one
                            // becomes Error and is registered.
                            case atendimento.Enums.GeneralReturns.ConflictedInsertion:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Pending;
                                break;
                            case atendimento.Enums.GeneralReturns.FailedConflictedInsertion:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Error;
                                RegistrarRequisicao(acao);
                                break;
                            case atendimento.Enums.GeneralReturns.IgnoreAction:
                            case atendimento.Enums.GeneralReturns.AbortRequestWithoutWarning:
                            case atendimento.Enums.GeneralReturns.MissingRequiredFields:
                            case atendimento.Enums.GeneralReturns.OperationNotSent:
                            case atendimento.Enums.GeneralReturns.AbortRequestDontVerifyRetry:
                            case atendimento.Enums.GeneralReturns.None:
                            // Every listed code and any unknown code ends the action with a fixed
                            // error text and a registered request.
                            default:
                                linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Error;
                                ((꽀.DadosAcaoServico)acao).DefinirErro(a.gv.꽶꽯());
                                RegistrarRequisicao(acao);
                                break;
                        }

                        // Copies the action's non-empty values and a new timestamp into the row
                        // before the save.
                        AtualizarLinhaAcao(linha, acao);

                        try
                        {
                            // The whole DataSet is saved after each row, so rows already handled
                            // are stored even if a later row fails.
                            Conexao.UpdateDataSet(dados, odbc, false);
                        }
                        catch (Exception ex)
                        {
                            // A failed save does not stop the loop by itself; it only turns the
                            // result into Error unless the cancel check below breaks.
                            acao.DefinirFiltro(a.gv.꽶꽻() + ex.Message);
                            ret = GeneralReturns.Error;
                        }

                        controle.Log.DefinirCodigoAcao(0L);
                        #region Pedido de cancelamento
                        // The cancel check runs after the save, so the current row's result is
                        // always stored before the loop exits.
                        cancela = Argumento.Parado() || Argumento.IntegracaoComErro();
                        if (ret == GeneralReturns.CancelProcessingWaitNextCycle || cancela)
                            break;
                        #endregion

                        // Updated only after the break check, so a row that ends the loop never
                        // becomes the previous table.
                        tabelaAnterior = tabelaAtual;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the action selection from fixed fragments; only the status list, the export
        /// transfer type and the order clause change.
        /// </summary>
        private string MontarConsultaAcoes(ActionStatus[] atendStatus = null, string orderClause = " ORDER BY ACOES.DATA_HORA_PROXIMA_CONSULTA_OPERATION, ACOES.ORDEM, ACOES.ORIGEM_ACAO DESC,ACOES.CODIGO")
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            string order, sqlAtendStatus, sqlStatusAcoes;
            System.Collections.Generic.List<string> listaStatus = new System.Collections.Generic.List<string>();

            order = a.gv.꽵();
            GetListaCodigosTabela();
            sqlAtendStatus = a.gv.꽵();
            // A null list means PendingQuery only; any list given is joined into the status filter
            // below.
            if (atendStatus == null)
                atendStatus = new atendimento.Enums.ActionStatus[] { atendimento.Enums.ActionStatus.PendingQuery };

            // This extra filter is always built from PendingQuery, whatever list the caller
            // passes.
            sqlAtendStatus = a.gv.꽶꽥() + ((int)atendimento.Enums.ActionStatus.PendingQuery).ToString();
            order = orderClause;

            foreach (atendimento.Enums.ActionStatus item in atendStatus)
            {
                listaStatus.Add(((int)item).ToString());
            }
            // The numeric status codes are joined with a separator, so the default list gives a
            // single code.
            sqlStatusAcoes = string.Join(a.gv.꽎(), listaStatus.ToArray());

            sql.Append(a.gv.꽶꽸());
            sql.Append(a.gv.꽶꼚());
            sql.Append(a.gv.꽶꽹());
            sql.Append(a.gv.꽶꽜());
            sql.Append(a.gv.꽶꽾());
            sql.Append(a.gv.꽶꾍());
            sql.Append(a.gv.꽶꼳());
            sql.Append(a.gv.꽶꼙());
            sql.Append(a.gv.꽶꽡());
            sql.Append(a.gv.꽶꽽());
            sql.Append(a.gv.꽶꽘());
            sql.Append(a.gv.꽶꼝());
            sql.Append(a.gv.꽶꽶());
            sql.Append(a.gv.꽶꽊());
            sql.Append(a.gv.꽶꽲());
            sql.Append(a.gv.꽶꾇());
            sql.Append(a.gv.꽶꽴());
            sql.Append(a.gv.꽶꾕());
            sql.Append(a.gv.꽶꽬());
            sql.Append(a.gv.꽶꽕());
            sql.Append(a.gv.꽶꼶());
            sql.Append(a.gv.꽶꼟());
            sql.Append(a.gv.꽶꾒());
            sql.Append(a.gv.꽶꽞());
            sql.Append(a.gv.꽶꼧());
            sql.Append(a.gv.꽶꽝());
            // Places the joined status codes between two fixed fragments.
            sql.Append(a.gv.꽶꼜() + sqlStatusAcoes + a.gv.꾈꽎());
            // Limits the selection to the export transfer type by its numeric code.
            sql.Append(a.gv.꽶꽠() + ((int)atendimento.Enums.TransferType.Export).ToString());
            sql.Append(a.gv.꽶꼽());
            sql.Append(sqlAtendStatus);
            // The order fixes which rows come first and so which rows are handled before an early
            // break.
            sql.Append(order);

            return sql.ToString();
        }
    }
}
