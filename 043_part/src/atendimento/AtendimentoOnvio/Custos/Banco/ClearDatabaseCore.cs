/*
 * Runs a once-a-day cleanup check against the row with key 1 in the HRCUSTOS_GERAL table, and
 * handles failed webhook responses for the cost-event sender. Execute reads that row. If its
 * status asks for cleanup, Execute runs the cleanup SQL and stores LimpezaConcluida with today's
 * date. Otherwise VerificaLiberacao asks the remote batch-result endpoint whether a newer
 * successful release exists; if so, it flags the row and clears the day marker so the next Execute
 * call performs the cleanup. Treatment turns NotFound, Conflict and Forbidden responses into
 * negative error codes, and DontVerifyPending runs a count query keyed by the post's SequenciaAQ.
 */
using System;
using System.Net;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Base;
using atendimento.AtendimentoOnvio.TAP;
using DatabaseManager = 꽫.AtendimentoRepositorio;
using EventLogger = 꽀.LogGrupo;

namespace atendimento.AtendimentoOnvio.Custos.Banco
{
    public class ClearDatabaseCore
    {
        /// <summary>
        /// Date, without time, of the last check. It starts at DateTime.MinValue, so the first
        /// Execute call on an instance always runs the check, and VerificaLiberacao's branch resets
        /// it to that value to force another run.
        /// </summary>
        private DateTime _dataUltimaVerificacao;
        private MultiConexaoSybase sybaseConnection;
        private DatabaseManager databaseManager;
        private EventLogger logErrorMessages;

        /// <summary>
        /// The repository and the logger are both built on the connection the queries use, and the
        /// logger is bound to it before any GravarLog call in this class.
        /// </summary>
        public ClearDatabaseCore(MultiConexaoSybase pSybaseConnection)
        {
            sybaseConnection = pSybaseConnection;
            databaseManager = new DatabaseManager(sybaseConnection);
            logErrorMessages = new EventLogger();
            logErrorMessages.DefinirConexao(sybaseConnection);
        }

        public void Execute()
        {
            try
            {
                // Day gate. A check at 09:00 on day D stores D 00:00, so later calls on D compare
                // D < D, which is false, and skip; the first call on D+1 runs again.
                if (_dataUltimaVerificacao < DateTime.Now.Date)
                {
                    // This is stored before the query, so if anything below throws, the catch logs
                    // it and the check is not retried until the next day unless this value is
                    // reset.
                    _dataUltimaVerificacao = DateTime.Now.Date;

                    // The select text comes from an entity with only its key set to 1, so it
                    // targets the row with CHAVE 1.
                    var table = new ClearDatabase();
                    table.Id = 1;
                    string commandModel = table.BuildSelect(false);

                    ODBCManager odbcManager = new ODBCManager
                    {
                        CommandModel = commandModel.ToString(),
                        TableName = StringsValue._strTableHRCUSTOS_GERAL
                    };

                    // If the table has no rows, nothing further happens until the next day's
                    // check.
                    using (var tabela = sybaseConnection.GetDataTable(odbcManager, false))
                    {
                        if (tabela.Rows.Count > 0)
                        {
                            // A fresh entity with key 1 is filled from the first returned row, so
                            // its status and last-cleanup date reflect the database.
                            table = new ClearDatabase();
                            table.Id = 1;
                            table.LoadFromRow(tabela.Rows[0]);

                            if (table.StatusLimpezaDados == StatusLimpezaDados.ExecutarLimpeza)
                            {
                                logErrorMessages.GravarLog(
                                    StringsValue._strLimpezaIniciada,
                                    1L,
                                    0L,
                                    SolutionCodes.None
                                );
                                // If the cleanup SQL fails, ExecutarLimpeza has already logged the
                                // error and the status stays ExecutarLimpeza, so the next day's
                                // check tries again.
                                if (ExecutarLimpeza())
                                {
                                    // The row is written back with LimpezaConcluida and today's
                                    // date; VerificaLiberacao later compares the release date
                                    // against this date.
                                    table.StatusLimpezaDados = StatusLimpezaDados.LimpezaConcluida;
                                    table.DataUltimaLimpeza = DateTime.Now.Date;
                                    databaseManager.Executar(table);

                                    logErrorMessages.GravarLog(
                                        StringsValue._strLimpezaConcluida,
                                        1L,
                                        0L,
                                        SolutionCodes.None
                                    );
                                }
                            }
                            else if (VerificaLiberacao(table))
                            {
                                // Resetting to default(DateTime) lets the very next Execute call
                                // pass the day gate, reread the row now flagged ExecutarLimpeza
                                // and run the cleanup on the same day.
                                _dataUltimaVerificacao = default(DateTime);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the query, the row load, VerificaLiberacao (for example an
                // unreadable date) or the status update all end here, with the message appended to
                // the logged text.
                logErrorMessages.GravarLog(
                    StringsValue._strErroLimpeza + ex.Message,
                    1L,
                    0L,
                    SolutionCodes.None
                );
            }
        }

        /// <summary>
        /// Runs the fixed cleanup statement with no arguments. It returns true when ExecuteCommand
        /// returns without throwing, and false after logging the exception, so the exception never
        /// reaches the caller.
        /// </summary>
        private bool ExecutarLimpeza()
        {
            bool retorno;
            try
            {
                string commandModel = StringsValue._strSqlLimpezaDados;
                ODBCManager odbcManager = new ODBCManager
                {
                    CommandModel = commandModel
                };

                sybaseConnection.ExecuteCommand(odbcManager, false);
                retorno = true;
            }
            catch (Exception e)
            {
                logErrorMessages.GravarLog(
                    StringsValue._strErroExecucaoLimpeza + e.Message,
                    1L,
                    0L,
                    SolutionCodes.None
                );

                retorno = false;
            }
            return retorno;
        }

        /// <summary>
        /// Returns true when the response was handled here and false to let the caller fall back to
        /// its default handling. The result is marked unsuccessful before any check, whatever the
        /// outcome.
        /// </summary>
        public bool Treatment(WebRequestResult pWebRequestResult, HTTPServiceResult pHttpServiceResult, AbstractPost pPost)
        {
            pWebRequestResult.SetSuccess(false);

            bool retorno = false;

            // NotFound and Conflict are handled only when the post reports a failed request.
            if (!pPost.RequestSucceeded())
            {
                switch (pHttpServiceResult.HttpStatusCode())
                {
                    case HttpStatusCode.NotFound:
                        pWebRequestResult.SetErrorCode(-104L);
                        retorno = true;
                        break;

                    case HttpStatusCode.Conflict:
                        {
                            pWebRequestResult.SetErrorCode(-105L);
                            // The Conflict body is read twice: as a JObject to get the stack-trace
                            // key, and as Webhook_Object_Conflict for the id and the first
                            // detail's issue. Both must be present and details must hold at least
                            // one item, otherwise an exception leaves this method.
                            var jsonObj = JObject.Parse(pHttpServiceResult.StrOutMessage());

                            var model = JsonConvert.DeserializeObject<Webhook_Object_Conflict>(pHttpServiceResult.StrOutMessage());
                            var result = new Webhook_Object { error = new Webhook_Object.ErrorInfo {
                                code = model.Id,
                                message = model.details[0].issue,
                                stackTrace = jsonObj[StringsValue._strStackTrace].ToString()
                            }};

                            // The assembled error object is reported back on the post.
                            pPost.ReportRequestExecution(result);

                            retorno = true;
                        }
                        break;
                }
            }

            // Forbidden is checked after the switch and regardless of RequestSucceeded, so a
            // Forbidden status always ends as code -106 and true; URLShortDatabase_EventsSend
            // reacts to -106 by delaying.
            if (pHttpServiceResult.HttpStatusCode() == HttpStatusCode.Forbidden)
            {
                pWebRequestResult.SetErrorCode(-106L);
                retorno = true;
            }

            return retorno;
        }

        /// <summary>
        /// Joins fixed fragments in order (select count, left join, where clause, sequence filter)
        /// and binds the post's SequenciaAQ as the single argument. Returns whether the result
        /// table has any row.
        /// </summary>
        public bool DontVerifyPending(AbstractPostInClearDatabase pInClearDatabase)
        {
            System.Text.StringBuilder sqlText = new System.Text.StringBuilder();

            bool retorno = true;

            sqlText.Length = 0;
            sqlText.Append(StringsValue._strSqlSelectCount);
            sqlText.Append(StringsValue._strSqlLeftJoinEvento);
            sqlText.Append(StringsValue._strSqlWhere);
            sqlText.Append(StringsValue._strSqlSequencialAq);

            ODBCManager odbcManager = new ODBCManager()
            {
                CommandModel = sqlText.ToString(),
                TableName = StringsValue._strTableGEONVIOTRANSACAO
            };
            odbcManager.AddArgumentsValue(StringsValue._strSnSequenciaAq, pInClearDatabase.SequenciaAQ().ToString());

            using (var tabela = sybaseConnection.GetDataTable(odbcManager, false))
            {
                retorno = tabela.Rows.Count > 0;
            }

            return retorno;
        }

        /// <summary>
        /// Flags the row for cleanup when the latest cost batch result is SUCCESS and its release
        /// date is after the last cleanup, and returns true only then. A missing company, web
        /// service or parameters, no cost module, a failed request, or a missing status or date all
        /// return false.
        /// </summary>
        private bool VerificaLiberacao(ClearDatabase table)
        {
            var status = string.Empty;
            var dataLiberacao = ((DateTime?)null);
            var oResult = false;

            var services = new URLShortDatabase_EventsSend();
            var _currentCompany = services.RefreshParameter();

            if (_currentCompany != null
                && _currentCompany.Webservice() != null
                && _currentCompany.Parameters() != null
                && _currentCompany.Parameters().PossuiModuloCustos())
            {
                var retorno = services.SendUrlRequest(Endpoints.CustoItemBatchResult, HttpService.EMethod.GET, StringsValue._strBodyCustoConfiguracao);

                if (retorno.Success())
                {
                    var oJson = JObject.Parse(((HTTPServiceResult)retorno.Value()).StrOutMessage());

                    if (oJson[StringsValue._strBatchResultStatus] != null)
                    {
                        status = oJson[StringsValue._strBatchResultStatus].ToString();
                    }

                    if (oJson[StringsValue._strBatchResultReleaseDate] != null)
                    {
                        // DateTime.Parse throws on an unreadable date, and the exception
                        // propagates to Execute's catch.
                        dataLiberacao = DateTime.Parse(oJson[StringsValue._strBatchResultReleaseDate].ToString());
                    }

                    if (!string.IsNullOrEmpty(status) && dataLiberacao.HasValue)
                    {
                        // The comparison ignores case, so "success" and "SUCCESS" both match.
                        if (status.Equals(CostItemBatchResultStatus.SUCCESS.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // This is a lifted comparison on nullable DateTime: when
                            // DataUltimaLimpeza is null the result is false and the row is not
                            // flagged. Example: a release on D+1 against a last cleanup on D gives
                            // true; equal dates give false.
                            if (dataLiberacao > table.DataUltimaLimpeza)
                            {
                                table.StatusLimpezaDados = StatusLimpezaDados.ExecutarLimpeza;
                                // The row is stored as ExecutarLimpeza before returning true, so
                                // Execute's next pass finds it flagged.
                                databaseManager.Executar(table);

                                oResult = true;
                            }
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Delegates the cost-module check to ConfiguracaoRepository on the same connection.
        /// </summary>
        protected bool ValidaModuloCustos()
        {
            var repoConfig = new ConfiguracaoRepository(sybaseConnection);

            return repoConfig.ValidaModuloCustos();
        }
    }
}
