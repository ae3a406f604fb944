/*
 * Queues incoming account messages and later decides, row by row, whether each queued message is
 * released, cancelled or left pending, while keeping a client timeline table in step and emitting
 * tracing spans and counters. Process deserializes the JSON, may open a receive span and write
 * that span's id and start time back into the message, then inserts the message, keyed by its
 * timeline id, into the Spccxx51 queue table together with a notification call.
 * ProcessNotification reads the queued rows and runs CheckShouldSendContaFinanceira, which leads
 * to CheckOfficeActiveCProcess inserting or updating timeline-client rows. It then flags each row
 * through MoveToHistory and closes the trace in TratarMensagem using the values Process stamped.
 * ReprocessWaitingNotifications sets the status back to 0 on rows whose wait windows have elapsed,
 * and Process is the one method here that begins and commits a transaction.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Extensions;
using Dominio.Observability.ApplicationCore.DomainModel.Models;
using Dominio.Observability.ApplicationCore.DomainModel.Responses;
using Dominio.Observability.ApplicationCore.DomainServices;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenTelemetry.Metrics;
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using atendimento.Transmissao.WebSocket.Onvio.Handler.Services.IcebergServices.ContaFinanceiraIcebergServices;

namespace TorreTro
{
	/// <summary>
	/// Apart from _dateBase the handler holds no state of its own, so each public method takes the
	/// connection and does its work through it; _customerRegistrationNumber and the container,
	/// logger and span accessors come from the base Handler.
	/// </summary>
	public class ContaFinanceiraIcebergHandler : Services.Handler
    {
        /// <summary>
        /// Lower bound for stored dates. ClampToBaseDate raises earlier values to it, and the
        /// scheduling-date checks in UpdateTimelineClient and InsertTimelineClient replace anything
        /// before it with the current time.
        /// </summary>
        private static readonly DateTime _dateBase = new DateTime(1900, 1, 1);

        /// <summary>
        /// The connection is optional here and is handed to the base class; every public method
        /// still takes its own MultiConexaoSybase argument and uses that one.
        /// </summary>
        public ContaFinanceiraIcebergHandler(MultiConexaoSybase cx = null) : base(cx)
        {
        }



        /// <summary>
        /// Entry point for one raw JSON message. It logs and parses, optionally traces, skips a
        /// timeline that is already queued, and otherwise stores the (possibly rewritten) message
        /// in the queue table and calls the notification service inside one transaction.
        /// </summary>
        public void Process(string message, 
            MultiConexaoSybase cx)
        {
            ContaFinanceiraIcebergMessage contaFinanceiraIceberg = null;
            string timelineToChange;
            StringBuilder commandModel;
            ODBCManager oodbc;

            try
            {
                LogUtil.Write(LocalizationStrings.ProcessStarted, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessStart, LocalizationStrings.LogInformation, _customerRegistrationNumber);

                // If this throws, the catch below only logs, so contaFinanceiraIceberg stays null
                // and the code after the try still runs with it.
                contaFinanceiraIceberg = JsonConvert.DeserializeObject<ContaFinanceiraIcebergMessage>(message);

                // Verificar se temos traceparent
                if (!string.IsNullOrEmpty(contaFinanceiraIceberg.parameters?.trace?.traceparent))
                {
                    // Tracing runs only when the message carries a traceparent; messages without
                    // one are queued the same way but get no receive span or counter.
                    LogUtil.Write(LocalizationStrings.ProcessingTraceParameter, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessTrace, LocalizationStrings.LogInformation, _customerRegistrationNumber);

                    // Criar span para o recebimento da mensagem
                    // 1. Obter informações do TraceParent
                    var parentTraceParentInfo = contaFinanceiraIceberg.parameters?.trace?.traceparent?.ToTraceParentInfo();

                    // The receive span is a child of the incoming trace: TraceId and ParentId come
                    // from the parsed traceparent and fall back to LocalizationStrings.Empty when
                    // absent. Start and end are both stamped now, so the span marks the moment of
                    // receipt.
                    var createSpanCommand = new CreateSpanCommand
                    {
                        // 4. Dados do Span
                        Name = SpanNameUtils.FormatSpanName(LocalizationStrings.DataDogAtendimentosAvisos, LocalizationStrings.SpanOperationReceive),
                        Service = LocalizationStrings.ApmServiceName,
                        // 3. Dados Fixos
                        TraceId = parentTraceParentInfo.TraceId ?? LocalizationStrings.Empty,
                        ParentId = parentTraceParentInfo.SpanId ?? LocalizationStrings.Empty,
                        // 5. Tempos
                        StartTime = string.Format(LocalizationStrings.DateTimeFormatPattern, DateTimeOffset.Now),
                        EndTime = string.Format(LocalizationStrings.DateTimeFormatPattern, DateTimeOffset.Now),
                        // 6. Status
                        StatusCode = string.Format(LocalizationStrings.DateTimeFormatPattern, OpenTelemetry.Trace.StatusCode.Ok),
                        StatusMessage = LocalizationStrings.Empty
                    };

                    // The async span service is awaited synchronously, so Process blocks until the
                    // span has been created.
                    CreateSpanResponse responseCreateSpan = GetSpanService().CreateSpanAsync(createSpanCommand).GetAwaiter().GetResult();

                    // Stores the new span's id in the message. TratarMensagem later uses it as
                    // ParentId, so the processing span hangs under this receive span rather than
                    // under the original parent.
                    contaFinanceiraIceberg.parameters.trace.newTraceparent = responseCreateSpan.Span.Context.SpanId.ToString();
                    // The local receive time is stored in the message as well; TratarMensagem
                    // formats it as the processing span's StartTime, so that span covers the full
                    // time spent in the queue.
                    contaFinanceiraIceberg.parameters.trace.startTime = DateTime.Now;

                    // Re-serializes so that the JSON written to the queue table below carries
                    // newTraceparent and startTime. Without this step the stored message would
                    // lack both values.
                    message = JsonConvert.SerializeObject(contaFinanceiraIceberg);

                    // The trace and span ids are pushed into the Serilog context only for the
                    // single log call inside these using blocks and are popped when they end.
                    using (LogContext.PushProperty(LocalizationStrings.TraceIdProperty, responseCreateSpan.Span.Context.TraceId))
                    using (LogContext.PushProperty(LocalizationStrings.SpanIdProperty, responseCreateSpan.Span.Context.SpanId))
                    {
                        GetLogger().Information(LocalizationStrings.MessageReceived + message);
                    }

                    // The Meter and the MeterProvider are resolved from the container kernel cast
                    // to IServiceProvider. A counter is created on every message, and each call
                    // adds one.
                    var meter = ((IServiceProvider)GetContainer().Kernel).GetService<System.Diagnostics.Metrics.Meter>();

                    var meterProvider = ((IServiceProvider)GetContainer().Kernel).GetService<OpenTelemetry.Metrics.MeterProvider>();

                    // Crie o counter
                    var counter = meter.CreateCounter<long>(LocalizationStrings.DataDogContaFinanceiraIcebergAviso);

                    // Incremente por 1 (lembre-se que cada criação de span equivale a uma mensagem recebida)
                    counter.Add(1);

                    // Garantir que as métricas sejam flushed antes do span fechar
                    meterProvider.ForceFlush();

                    // Reached only after the span, the log entry, the counter and the flush have
                    // all completed; a failure earlier jumps to the catch instead.
                    LogUtil.Write(LocalizationStrings.SpanCreated, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessSpanCreated, LocalizationStrings.LogInformation, _customerRegistrationNumber);
                }
                else
                {
                    // Without a traceparent the message is not changed, and the original JSON is
                    // what gets queued.
                    LogUtil.Write(LocalizationStrings.ProcessMessageWithoutTraceParameter, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessWithoutTrace, LocalizationStrings.LogInformation, _customerRegistrationNumber);
                }
            }
            catch (Exception error)
            {
                // Parse and tracing errors are logged and swallowed, so control always reaches the
                // timeline check below, even when the message could not be deserialized.
                LogUtil.Write(LocalizationStrings.ErrorSerializeMessageCallContaFinanceiraIceberg + Environment.NewLine + error.Message, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessError, LocalizationStrings.LogError, cx);
            }

            // A null message or a null timelineId both yield an empty string here.
            timelineToChange = contaFinanceiraIceberg?.timelineId ?? string.Empty;

            // An empty timeline is only logged and processing continues; only a timeline that
            // already has a queued row returns early.
            if (string.IsNullOrEmpty(timelineToChange))
            {
                // CheckTable is not reached on this branch, so the duplicate check is skipped for
                // empty timelines.
                LogUtil.Write(LocalizationStrings.AttentionNotificationCannotRead, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessWithoutTimeline, LocalizationStrings.LogInformation, cx);
            }
            else if (!CheckTable(timelineToChange, cx))
            {
                // CheckTable returned false, meaning a queue row for this timeline already exists,
                // so the new message is dropped after logging.
                LogUtil.Write(LocalizationStrings.AttentionTimelineAlreadyQueued + timelineToChange + LocalizationStrings.NotificationIgnored, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessTimelineQueued, LocalizationStrings.LogInformation, cx);
                // Returns before any insert or notification, which keeps a timeline at no more
                // than one queued row from this path.
                return;
            }

            // The insert text is the InsertIntoSpccxx51 fragment followed by the values fragment,
            // filled below with the message JSON and the timeline id.
            commandModel = new StringBuilder();
            commandModel.Append(LocalizationStrings.InsertIntoSpccxx51);
            commandModel.Append(LocalizationStrings.SpccxxValues);

            oodbc = new ODBCManager
            {
                CommandModel = commandModel.ToString(),
                TableName = LocalizationStrings.TableSpccxx51
            };

            // The stored message is the possibly re-serialized JSON, so the traced copy carries
            // the new span id and start time.
            oodbc.AddArgumentsValue(LocalizationStrings.VPlmMsg, message);
            oodbc.AddArgumentsValue(LocalizationStrings.VPlmCdConta, timelineToChange);

            // The insert command is already built, but nothing has run yet; an unparsed message or
            // one without parameters throws here, before any transaction starts.
            if (contaFinanceiraIceberg == null ||
                contaFinanceiraIceberg.parameters == null)
            {
                // The error is logged with the timeline id (possibly empty) before the
                // InvalidOperationException goes back to the caller.
                LogUtil.Write(LocalizationStrings.AttentionNotificationCannotDeserialize + timelineToChange, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessDeserialize, LocalizationStrings.LogError, cx);
                throw new InvalidOperationException(LocalizationStrings.TraceParameterNotFound);
            }

            try
            {
                // The queue insert and the notification share one transaction, so a message is
                // never left queued without its notification, or notified without being queued.
                cx.BeginTransaction();
                cx.ExecuteCommand(oodbc, true);

                // The reference date from the message parameters goes to the notification service
                // with the same connection, so its work joins the open transaction.
                new Services.IcebergNotificationService().Notify(contaFinanceiraIceberg.parameters.dataReferencia, cx, true);

                // Commit runs only after both the insert and the notification succeed.
                cx.CommitTransaction();
            }
            catch (Exception error)
            {
                // Any failure in the insert, the notification or the commit rolls back both, and
                // the row is not left queued.
                cx.RollbackTransaction();
                LogUtil.Write(LocalizationStrings.ErrorSendingContaFinanceiraNotificationToPLM + timelineToChange + LocalizationStrings.RollbackMade + error.Message, Thread.CurrentThread.Name, LocalizationStrings.OperationProcessRollback, LocalizationStrings.LogError, cx);
                // Rethrows after logging, so the caller sees the failure; this differs from the
                // parse stage above, which swallows its errors.
                throw;
            }
        }



        /// <summary>
        /// Drains the queue table once. Each row's message is evaluated, the row is flagged as sent
        /// or cancelled when allowed, and a processing span is emitted for every row, whether or
        /// not it moved.
        /// </summary>
        public GeneralReturns ProcessNotification(MultiConexaoSybase cx)
        {
            LogUtil.Write(LocalizationStrings.ProcessingFromTable, Thread.CurrentThread.Name, LocalizationStrings.OperationNotificationStart, LocalizationStrings.LogInformation, _customerRegistrationNumber);

            ODBCManager odbcManager = new ODBCManager
            {
                TableName = LocalizationStrings.TableSpccxx51,
                CommandModel = LocalizationStrings.SelectFromSpccxx51
            };

            // The select statement is fixed text with no arguments; which rows it returns is
            // decided by SelectFromSpccxx51.
            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                // Rows are handled one at a time with no transaction, so the rows already moved
                // stay moved if a later row fails.
                foreach (DataRow row in dt.Rows)
                {
                    LogUtil.Write(string.Format(LocalizationStrings.ProcessingWithVPlmCdConta, row[LocalizationStrings.ColMessage]), Thread.CurrentThread.Name, LocalizationStrings.OperationNotificationRow, LocalizationStrings.LogInformation, _customerRegistrationNumber);

                    (bool shouldSend, string statusMessage, bool shouldCancel, ContaFinanceiraIcebergMessage contaFinanceiraIceberg) = CheckShouldSendContaFinanceira(row[LocalizationStrings.ColMessage].ToString(), cx);

                    // A false shouldSend leaves the row unchanged, so it is read again on the next
                    // run; this happens when the office is blocked by a responsible in service or
                    // when evaluation threw.
                    if (shouldSend)
                    {
                        // The id column of the row is the key that MoveToHistory updates.
                        long cdContaCliente = Convert.ToInt64(row[LocalizationStrings.ColId]);

                        // shouldCancel decides which status MoveToHistory writes; it is true only
                        // when CheckOfficeActiveCProcess asked for cancellation.
                        MoveToHistory(cdContaCliente, shouldCancel, cx);
                    }

                    // This log entry and TratarMensagem run for every row, whether or not it
                    // moved.
                    LogUtil.Write(LocalizationStrings.TratarMensagem, Thread.CurrentThread.Name, LocalizationStrings.OperationNotificationTratar, LocalizationStrings.LogInformation, _customerRegistrationNumber);

                    // The span status follows shouldSend and the status message carries the
                    // reason. TratarMensagem swallows its own errors, so tracing problems never
                    // stop the loop.
                    TratarMensagem(contaFinanceiraIceberg, shouldSend, statusMessage);
                }
            }

            LogUtil.Write(LocalizationStrings.ProccessingNotificationsFinished, Thread.CurrentThread.Name, LocalizationStrings.OperationNotificationFinished, LocalizationStrings.LogInformation, _customerRegistrationNumber);

            // Success is returned whenever the loop completes; per-row outcomes appear only in the
            // logs and spans.
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Builds one UPDATE from three fragments: the base query, one of two SET fragments, and
        /// the id filter.
        /// </summary>
        private void MoveToHistory(long cdContaCliente, bool shouldCancel, MultiConexaoSybase cx)
        {
            ODBCManager odbcManager = new ODBCManager
            {
                TableName = LocalizationStrings.TableSpccxx51
            };

            // The SET fragment and the arguments added next must match: status 2 goes with the
            // ColDataEspera timestamp, status 1 with the ColDataEnvio timestamp.
            string commandModel = LocalizationStrings.QueryUpdateSpccxx51;

            // On the cancel path the row gets status 2 and a timestamp in ColDataEspera;
            // ReprocessWaitingNotifications later measures its two-hour wait from that column.
            if (shouldCancel)
            {
                commandModel += LocalizationStrings.QuerySetCanceled;
                odbcManager.AddArgumentsValue(LocalizationStrings.ColStatus, 2);
                odbcManager.AddArgumentsValue(LocalizationStrings.ColDataEspera, DateTime.Now);
            }
            else
            {
                commandModel += LocalizationStrings.QuerySetSent;
                odbcManager.AddArgumentsValue(LocalizationStrings.ColStatus, 1);
                odbcManager.AddArgumentsValue(LocalizationStrings.ColDataEnvio, DateTime.Now);
            }

            // The id filter is appended last, after either SET fragment, and its argument is
            // likewise added last.
            commandModel += LocalizationStrings.QueryWhereId;
            odbcManager.CommandModel = commandModel;
            // The id is passed as text from the long read in ProcessNotification.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColId, cdContaCliente.ToString());

            cx.ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Emits the processing span for one queued message, parented to the span id that Process
        /// stored in newTraceparent, and increments the processed counter. Every error is logged
        /// and swallowed.
        /// </summary>
        private void TratarMensagem(ContaFinanceiraIcebergMessage contaFinanceiraIceberg, bool success, string statusMessage)
        {
            try
            {
                // Messages queued without a traceparent get no processing span, which matches
                // Process, where they got no receive span either.
                if (string.IsNullOrEmpty(contaFinanceiraIceberg.parameters?.trace?.traceparent))
                {
                    LogUtil.Write(LocalizationStrings.ProcessMessageWithoutTraceParameter, Thread.CurrentThread.Name, LocalizationStrings.OperationTratarWithoutTrace, LocalizationStrings.LogInformation, _customerRegistrationNumber);
                    return;
                }

                LogUtil.Write(LocalizationStrings.ProcessingTraceParameter, Thread.CurrentThread.Name, LocalizationStrings.OperationTratarTrace, LocalizationStrings.LogInformation, _customerRegistrationNumber);

                // Only the trace id is taken from the original traceparent; the parent comes from
                // newTraceparent below.
                var parentTraceParentInfo = contaFinanceiraIceberg.parameters?.trace?.traceparent?.ToTraceParentInfo();

                // StartTime comes from the startTime that Process stored, so the span stretches
                // from receipt to now. The status is Ok when success is true and Error otherwise,
                // with statusMessage as its text.
                var createSpanCommand = new CreateSpanCommand
                {
                    Name = SpanNameUtils.FormatSpanName(LocalizationStrings.DataDogAtendimentosAvisos, LocalizationStrings.SpanOperationTratar),
                    Service = LocalizationStrings.ApmServiceName,
                    TraceId = parentTraceParentInfo.TraceId ?? LocalizationStrings.Empty,
                    ParentId = contaFinanceiraIceberg.parameters?.trace?.newTraceparent ?? LocalizationStrings.Empty,
                    StartTime = string.Format(LocalizationStrings.DateTimeFormatPattern, contaFinanceiraIceberg.parameters?.trace?.startTime),
                    EndTime = string.Format(LocalizationStrings.DateTimeFormatPattern, DateTimeOffset.Now),
                    StatusCode = string.Format(LocalizationStrings.DateTimeFormatPattern, success ? OpenTelemetry.Trace.StatusCode.Ok : OpenTelemetry.Trace.StatusCode.Error),
                    StatusMessage = statusMessage
                };

                // Blocks until the span service has created the span, like the receive span in
                // Process.
                CreateSpanResponse responseCreateSpan = GetSpanService().CreateSpanAsync(createSpanCommand).GetAwaiter().GetResult();

                // The trace and span ids of the new span are attached only to the single log entry
                // below, which carries the indented message JSON.
                using (LogContext.PushProperty(LocalizationStrings.TraceIdProperty, responseCreateSpan.Span.Context.TraceId))
                using (LogContext.PushProperty(LocalizationStrings.SpanIdProperty, responseCreateSpan.Span.Context.SpanId))
                {
                    GetLogger().Information(LocalizationStrings.MessageReceived + JsonConvert.SerializeObject(contaFinanceiraIceberg, Formatting.Indented));
                }

                // The same container lookups as in Process, but the counter here uses the
                // processed name, so received and processed messages are counted apart.
                var meter = ((IServiceProvider)GetContainer().Kernel).GetService<System.Diagnostics.Metrics.Meter>();

                var meterProvider = ((IServiceProvider)GetContainer().Kernel).GetService<OpenTelemetry.Metrics.MeterProvider>();

                // A new counter instrument is created on each call and incremented by one for this
                // message.
                var counter = meter.CreateCounter<long>(LocalizationStrings.DataDogContaFinanceiraIcebergProcessada);

                counter.Add(1);

                // Garantir que as métricas sejam flushed antes do span fechar
                meterProvider.ForceFlush();

                LogUtil.Write(LocalizationStrings.SpanCreated, Thread.CurrentThread.Name, LocalizationStrings.OperationTratarSpanCreated, LocalizationStrings.LogInformation, _customerRegistrationNumber);
            }
            catch (Exception error)
            {
                // The catch covers everything in this method, so span, logging or metric failures
                // never reach ProcessNotification.
                LogUtil.Write(LocalizationStrings.ErrorTratarMensagem + Environment.NewLine + error.Message, Thread.CurrentThread.Name, LocalizationStrings.OperationTratarError, LocalizationStrings.LogError, _customerRegistrationNumber);
            }
        }

        /// <summary>
        /// Sets rows back to status 0 when their wait has run out. A row qualifies when it has no
        /// inclusion date, is at least 24 hours old, or has waited at least 2 hours since its
        /// ColDataEspera time.
        /// </summary>
        public GeneralReturns ReprocessWaitingNotifications(MultiConexaoSybase cx)
        {
            LogUtil.Write(LocalizationStrings.ReprocessingStarted, Thread.CurrentThread.Name, LocalizationStrings.OperationReprocess, LocalizationStrings.LogInformation, _customerRegistrationNumber);

            ODBCManager odbcManager = new ODBCManager
            {
                TableName = LocalizationStrings.TableSpccxx51,
                CommandModel = LocalizationStrings.SelectWaitingFromSpccxx51
            };

            // The candidate rows come from SelectWaitingFromSpccxx51; the time rules below then
            // pick which of them are reset.
            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The `as DateTime?` casts turn a DB NULL into null instead of throwing.
                    DateTime? dataInclusao = row[LocalizationStrings.ColDataInclusao] as DateTime?;
                    DateTime? dataEspera = row[LocalizationStrings.ColDataEspera] as DateTime?;
                    long cdContaCliente = Convert.ToInt64(row[LocalizationStrings.ColId]);

                    // A row without an inclusion date is released at once, without looking at its
                    // wait date.
                    bool releaseNotification = !dataInclusao.HasValue;

                    // With an inclusion date, either window can release the row. Example: included
                    // 5 hours ago and waiting for 3 hours is released; included 5 hours ago and
                    // waiting for 1 hour is skipped; included 25 hours ago is released whatever
                    // its wait date.
                    if (dataInclusao.HasValue)
                    {
                        DateTime now = DateTime.Now;

                        // A null wait date cannot release a row by itself, so a recent row with no
                        // wait date stays pending until it reaches 24 hours.
                        releaseNotification = (now - dataInclusao.Value).TotalHours >= 24
                            || (dataEspera.HasValue && (now - dataEspera.Value).TotalHours >= 2);
                    }

                    // Skipped rows are not touched and are looked at again on the next run.
                    if (!releaseNotification)
                    {
                        continue;
                    }

                    // The UPDATE is the status query, the SET fragment and the id filter, in that
                    // order.
                    StringBuilder commandModel = new StringBuilder();
                    commandModel.Append(LocalizationStrings.QueryUpdateStatusSpccxx51);
                    commandModel.Append(LocalizationStrings.QuerySetStatus);
                    commandModel.Append(LocalizationStrings.QueryWhereIdStatus);

                    ODBCManager oodbc = new ODBCManager
                    {
                        CommandModel = commandModel.ToString(),
                        TableName = LocalizationStrings.TableSpccxx51
                    };

                    // Status 0 is written here; ProcessNotification picks rows up by whatever
                    // SelectFromSpccxx51 selects.
                    oodbc.AddArgumentsValue(LocalizationStrings.ColStatus, 0);
                    oodbc.AddArgumentsValue(LocalizationStrings.ColId, cdContaCliente.ToString());

                    // Each reset runs on its own, with no transaction around the loop.
                    cx.ExecuteCommand(oodbc, false);

                    // Releases of rows without an inclusion date happen without this log entry.
                    if (dataInclusao.HasValue)
                    {
                        LogUtil.Write(string.Format(LocalizationStrings.NotificationReleased, cdContaCliente), Thread.CurrentThread.Name, LocalizationStrings.OperationReprocessReleased, LocalizationStrings.LogInformation, _customerRegistrationNumber);
                    }
                }
            }

            LogUtil.Write(LocalizationStrings.ReprocessingFinished, Thread.CurrentThread.Name, LocalizationStrings.OperationReprocessFinished, LocalizationStrings.LogInformation, _customerRegistrationNumber);

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Returns (shouldSend, statusMessage, shouldCancel, message). A client message that is
        /// encrypted is decrypted first, the office to process is derived, and the decision is
        /// delegated to CheckOfficeActiveCProcess. Any exception turns into shouldSend false with
        /// the error text.
        /// </summary>
        private (bool, string, bool, ContaFinanceiraIcebergMessage) CheckShouldSendContaFinanceira(string message, MultiConexaoSybase cx)
        {
            ContaFinanceiraIcebergMessage contaFinanceiraIceberg = null;

            try
            {
                var contaCliente = new Services.IcebergContaFinanceiraClienteService();

                // Only messages that the client service reports as encrypted are decrypted; others
                // are parsed as they are.
                if (contaCliente.IsClientCrypt(message))
                {
                    try
                    {
                        // A decryption failure is logged here and rethrown into the outer catch,
                        // which returns the failure tuple.
                        message = contaCliente.DecryptMessage(message);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Write(LocalizationStrings.ErrorWhileDecryptingClientFromMessage + ex.Message, Thread.CurrentThread.Name, LocalizationStrings.OperationDecrypt, LocalizationStrings.LogError, cx);
                        throw;
                    }
                }

                // Parsing happens after decryption, and the deserialized object is returned in
                // every outcome so that TratarMensagem can trace it.
                contaFinanceiraIceberg = JsonConvert.DeserializeObject<ContaFinanceiraIcebergMessage>(message);

                // isMatriz is 1 when cliFilialcnpj, as text, equals LocalizationStrings.Matriz,
                // and 0 otherwise. It is written to the timeline-client row by
                // InsertTimelineClient.
                long isMatriz = contaFinanceiraIceberg.parameters.cliFilialcnpj.ToString() == LocalizationStrings.Matriz ? 1 : 0;
                string cliFilialCnpjToProcess = isMatriz == 1 ? contaFinanceiraIceberg.parameters.parameter01.cliFilialmatriz.ToString() : LocalizationStrings.TodosEscritorios;

                // CheckOffice returns false both for an empty office and for one with no row in
                // the office table.
                if (!CheckOffice(cliFilialCnpjToProcess, cx))
                {
                    LogUtil.Write(LocalizationStrings.AttentionOfficeNotExists + cliFilialCnpjToProcess + LocalizationStrings.ForTheInvalidIceberg, Thread.CurrentThread.Name, LocalizationStrings.OperationCheckOffice, LocalizationStrings.LogInformation, cx);

                    // An office that does not exist still yields shouldSend true, so the row is
                    // flagged as sent without any timeline-client change.
                    return (true, LocalizationStrings.Empty, false, contaFinanceiraIceberg);
                }

                bool cliOfficeactivecatualmj, shouldCancel;
                (cliOfficeactivecatualmj, shouldCancel) = CheckOfficeActiveCProcess(cliFilialCnpjToProcess, contaFinanceiraIceberg, isMatriz, cx);

                // Cancellation overrides the first flag: the row is moved with cancel status and
                // AttentionCanceled as the span message.
                if (shouldCancel)
                {
                    return (true, LocalizationStrings.AttentionCanceled, true, contaFinanceiraIceberg);
                }

                // Otherwise the first flag decides; it is false only when a current responsible is
                // found in service, and then the row stays queued.
                return (cliOfficeactivecatualmj, LocalizationStrings.Empty, false, contaFinanceiraIceberg);
            }
            catch (Exception error)
            {
                // The message text begins with ErrorSerializedMessageFromTimeline and is reused as
                // the span status message.
                string message1 = LocalizationStrings.ErrorSerializedMessageFromTimeline + error.Message;

                LogUtil.Write(message1, Thread.CurrentThread.Name, LocalizationStrings.OperationReprocess, LocalizationStrings.LogError, cx);

                // contaFinanceiraIceberg may still be null here if parsing or decryption failed.
                return (false, message1, false, contaFinanceiraIceberg);
            }
        }

        /// <summary>
        /// Looks up the client id by chaveCliente in the clients table and returns the id from the
        /// first row, or 0 when no row matches.
        /// </summary>
        public long SearchClientId(Services.IcebergParameters parameters, MultiConexaoSybase cx)
        {
            string tableName = LocalizationStrings.TableClientes;
            long clienteId = 0;

            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectClienteIdFrom + tableName + LocalizationStrings.QueryWhereChaveCliente,
                TableName = tableName
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColChaveCliente, parameters.chaveCliente.ToString());

            // When several rows match the key, only the first is read.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    // The id is read as text and parsed into an int, then widened to long on
                    // return.
                    clienteId = int.Parse(dt.Rows[0][LocalizationStrings.ColClienteId].ToString());
                }
            }

            // A 0 result is passed on to the timeline queries unchanged; nothing here stops on it.
            return clienteId;
        }

        /// <summary>
        /// True when the office has at least one row in the office table; an empty or null office
        /// returns false without a query.
        /// </summary>
        private bool CheckOffice(string escritorio, MultiConexaoSybase cx)
        {
            // The empty check avoids a query with an empty key.
            if (string.IsNullOrEmpty(escritorio))
            {
                return false;
            }

            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectEscritorio,
                TableName = LocalizationStrings.TableEscritorios
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);

            // Only the row count is checked; the contents of the row are not read.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                return dt.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Counts the stored messages for a contact identifier using the count column of the first
        /// row, and returns 0 when the identifier is empty or no row comes back.
        /// </summary>
        private int CountMessagesByContact(string identificadorContato, MultiConexaoSybase cx)
        {
            // An empty identifier gives 0 without a query, which keeps CheckOfficeActiveCProcess
            // below its threshold of 5.
            if (string.IsNullOrEmpty(identificadorContato))
            {
                return 0;
            }

            string tableName = LocalizationStrings.TableMensagensContato;

            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectCountFrom + tableName + LocalizationStrings.QueryWhereContato,
                TableName = tableName
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColIdentificadorContato, identificadorContato);

            // The count query is expected to return one row; its ColQuantidade column is converted
            // to int.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    return Convert.ToInt32(dt.Rows[0][LocalizationStrings.ColQuantidade]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Classifies a queued timeline by its inclusion and wait dates. No inclusion date or an
        /// age of at least 24 hours gives CanProcess. Otherwise a missing wait date or a wait of at
        /// least 2 hours gives ShouldWait, and a shorter wait gives ContinueWaiting.
        /// </summary>
        private ProcessingTimeResult MapQueueStatus(DateTime? dataInclusao, DateTime? dataEspera)
        {
            // SearchNotificationDates returns (null, null) when no queue row exists, so an
            // unqueued origin timeline lands here as CanProcess.
            if (!dataInclusao.HasValue)
            {
                return ProcessingTimeResult.CanProcess;
            }

            DateTime now = DateTime.Now;

            // Example: an inclusion 30 hours ago returns CanProcess at once, whatever the wait
            // date.
            if ((now - dataInclusao.Value).TotalHours >= 24)
            {
                return ProcessingTimeResult.CanProcess;
            }

            // Example: included 3 hours ago with no wait date gives ShouldWait.
            if (!dataEspera.HasValue)
            {
                return ProcessingTimeResult.ShouldWait;
            }

            // Example: included 3 hours ago and waiting since 3 hours ago gives ShouldWait;
            // waiting since 1 hour ago falls through to ContinueWaiting.
            if ((now - dataEspera.Value).TotalHours >= 2)
            {
                return ProcessingTimeResult.ShouldWait;
            }

            // CheckOfficeActiveCProcess only tests for CanProcess, so ShouldWait and
            // ContinueWaiting both lead to its cancel result.
            return ProcessingTimeResult.ContinueWaiting;
        }

        /// <summary>
        /// Collects the linked-client ids of the timeline-client rows for the given client and
        /// office, skipping rows whose linked column is DB NULL.
        /// </summary>
        private List<long> SearchClientAttachedByIdPhoneNow(long cdClienteId, string escritorio, MultiConexaoSybase cx)
        {
            List<long> retorno = new List<long>();

            string compClienteId = LocalizationStrings.TableTimelineClientes;
            
            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectClientesVinculadosFrom + compClienteId + LocalizationStrings.QueryWhereClienteEscritorio,
                TableName = compClienteId
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, cdClienteId.ToString());
            oodbc.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);

            // The list keeps the order of the rows as returned, and
            // SearchCurrentTimelineInformationByAttached tries the ids in that order.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Without this check, Convert.ToInt64 would throw on a DB NULL.
                    if (row[LocalizationStrings.ColClienteVinculado] != DBNull.Value)
                    {
                        retorno.Add(Convert.ToInt64(row[LocalizationStrings.ColClienteVinculado]));
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Reads the linked-timeline rows for a client and linked client as (version date, effort,
        /// attended-at) tuples, with defaults for DB NULL columns.
        /// </summary>
        private List<(DateTime, double, int)> SearchTimelinesAttachedByAttachedColumns(long cdClienteId, long cldClientesattached, MultiConexaoSybase cx)
        {
            List<(DateTime, double, int)> retorno = new List<(DateTime, double, int)>();

            string compClienteId = LocalizationStrings.TableTimelineVinculos;

            ODBCManager oodbc = new ODBCManager()
            {
                CommandModel = LocalizationStrings.QuerySelectTimelinesFrom + compClienteId + LocalizationStrings.QueryWhereClienteVinculado,
                TableName = compClienteId
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, cdClienteId.ToString());
            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteVinculado, cldClientesattached.ToString());

            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                foreach (DataRow row in dt.Rows)
                {
                    // A null or non-date version column becomes DateTime.MinValue.
                    DateTime versionDateTimeSyncNow = row[LocalizationStrings.ColDataVersaoTimeline] as DateTime? ?? DateTime.MinValue;
                    // A DB NULL effort becomes 0, which ConvertEffortToInt turns into "0".
                    double cldEffortnumber = row[LocalizationStrings.ColEsforco] == DBNull.Value ? 0 : Convert.ToDouble(row[LocalizationStrings.ColEsforco]);
                    // A DB NULL attended-at becomes 0; 0 matches no listed case in
                    // ContractAttendedat and falls to its default branch.
                    int cldAttendedat = row[LocalizationStrings.ColAtendidoEm] == DBNull.Value ? 0 : Convert.ToInt32(row[LocalizationStrings.ColAtendidoEm]);

                    retorno.Add((versionDateTimeSyncNow, cldEffortnumber, cldAttendedat));
                }
            }

            return retorno;
        }

        /// <summary>
        /// Maps an attended-at code to the text stored in messages, plus a bypass flag. The listed
        /// codes return their own text with bypass false; 20, 21, 22 and every unlisted code return
        /// AttendedAtServiceMessage with bypass true.
        /// </summary>
        private (string, bool) ContractAttendedat(int cldAttendedat)
        {
            // When bypass is true, SearchLastTenDaysTimelineEquals skips the attended-at
            // comparison, so the text returned in those cases is never compared.
            switch (cldAttendedat)
            {
                case 8:
                    return (LocalizationStrings.AttendedAtOutbound, false);
                case 9:
                    return (LocalizationStrings.AttendedAtOld_Outbound, false);
                case 1:
                    return (LocalizationStrings.AttendedAtGoogleBot, false);
                case 2:
                    return (LocalizationStrings.AttendedAtOldGoogle_Bot, false);
                case 3:
                    return (LocalizationStrings.AttendedAtTalkingToTheIceBot, false);
                case 6:
                    return (LocalizationStrings.AttendedAtInbound, false);
                case 7:
                    return (LocalizationStrings.AttendedAtOld_Inbound, false);
                case 10:
                    return (LocalizationStrings.AttendedAtShortCall, false);
                case 11:
                    return (LocalizationStrings.AttendedAtBotShortCall, false);
                case 12:
                    return (LocalizationStrings.AttendedAtBotVoice, false);
                // These three codes share the default result, so behaviour would not change if
                // they were removed.
                case 20:
                case 21:
                case 22:
                    return (LocalizationStrings.AttendedAtServiceMessage, true);
                // Unknown codes, including 0 from a DB NULL column, are handled like 20–22.
                default:
                    return (LocalizationStrings.AttendedAtServiceMessage, true);
            }
        }

        /// <summary>
        /// Scales the effort by 100 and truncates toward zero before formatting, so it can be
        /// compared with the effort text in stored messages. Example: 1.5 gives "150", 0.129 gives
        /// "12" and -1.25 gives "-125".
        /// </summary>
        private string ConvertEffortToInt(double cldEffortnumber)
        {
            // The cast to long truncates rather than rounds, so any fraction left after scaling is
            // dropped.
            return ((long)(cldEffortnumber * 100)).ToString();
        }

        /// <summary>
        /// Formats the 11 days from five days before to five days after the given date with
        /// TimeFormatPattern. Example: for day D it yields D-5, D-4, …, D, …, D+5.
        /// </summary>
        private List<string> GetDatesLastTenDays(DateTime versionDateTimeSyncNow)
        {
            List<string> retorno = new List<string>();

            // The bounds are inclusive on both ends, so the list has 11 entries, not 10.
            for (int i = -5; i <= 5; i++)
            {
                DateTime getDate = versionDateTimeSyncNow.AddDays(i);
                retorno.Add(getDate.ToString(LocalizationStrings.TimeFormatPattern));
            }

            return retorno;
        }

        /// <summary>
        /// True when any stored message for the contact has the same effort text, a version date
        /// that formats to one of the given days and, unless isByPass is set, the same attended-at
        /// text. The versionDateTimeSyncNow argument is not read.
        /// </summary>
        private bool SearchLastTenDaysTimelineEquals(DateTime versionDateTimeSyncNow, string effort,
            string cldAttendedat, string identificadorContato, List<string> datesLastTenDays,
            bool isByPass, MultiConexaoSybase cx)
        {
            // An empty identifier, an empty effort or an empty day list returns false without a
            // query.
            if (string.IsNullOrEmpty(identificadorContato) ||
                string.IsNullOrEmpty(effort) ||
                datesLastTenDays == null || datesLastTenDays.Count == 0)
            {
                return false;
            }

            string compClientesTimeline = LocalizationStrings.TableMensagensContato;
            ODBCManager oodbc = new ODBCManager()
            {
                CommandModel = LocalizationStrings.QuerySelectMensagensFrom + compClientesTimeline + LocalizationStrings.QueryWhereContato,
                TableName = compClientesTimeline
            };
            oodbc.AddArgumentsValue(LocalizationStrings.ColIdentificadorContato, identificadorContato);

            // Each row's message column is parsed as JSON, and the first row that passes every
            // check returns true.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The message column is read as text; a DB NULL turns into an empty string,
                    // which JObject.Parse rejects, and that row is then skipped.
                    string retornoJson = row[LocalizationStrings.ColMessage].ToString();

                    try
                    {
                        // Rows whose JSON does not parse are skipped by the empty catch at the end
                        // of the loop body.
                        JObject jsonObj = JObject.Parse(retornoJson);

                        // A token that is absent gives an empty string, which then fails the
                        // comparisons below.
                        string timelineVersionDateTimeSyncNow = jsonObj.SelectToken(LocalizationStrings.TimelineVersionDateTimeSyncNow)?.ToString() ?? string.Empty;
                        string timelineEffort = jsonObj.SelectToken(LocalizationStrings.TimelineEffort)?.ToString() ?? string.Empty;
                        string timelineAttendedAt = jsonObj.SelectToken(LocalizationStrings.TimelineAttendedAt)?.ToString() ?? string.Empty;

                        // Effort is compared as exact text, so "150" and "150.0" count as
                        // different.
                        if (timelineEffort != effort)
                        {
                            continue;
                        }

                        // A message without a version date never matches, whatever its effort.
                        if (!string.IsNullOrEmpty(timelineVersionDateTimeSyncNow))
                        {
                            string dateVersionFormated = string.Empty;

                            try
                            {
                                // The token text is parsed with the current culture and
                                // re-formatted with TimeFormatPattern, so both sides of the day
                                // comparison use the same format.
                                if (DateTime.TryParse(timelineVersionDateTimeSyncNow, out DateTime parsedDate))
                                {
                                    dateVersionFormated = parsedDate.ToString(LocalizationStrings.TimeFormatPattern);
                                }
                                else
                                {
                                    continue;
                                }

                                // Membership in the 11-day list is checked by exact string
                                // equality on the formatted day.
                                if (string.IsNullOrEmpty(dateVersionFormated) || !datesLastTenDays.Contains(dateVersionFormated))
                                {
                                    continue;
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }

                        // With bypass, any attended-at matches; without it, the text must equal
                        // the mapped value exactly.
                        if (!isByPass && timelineAttendedAt != cldAttendedat)
                        {
                            continue;
                        }

                        // The first matching message ends the search, and later rows are not read.
                        return true;
                    }
                    catch
                    {
                    }
                }
            }

            // Reached when there are no rows or none of them matched.
            return false;
        }   

        /// <summary>
        /// Updates one timeline-client row, found by client, office and linked client, with the
        /// contact data, version and version date. When schedulingdateSyncNow has a value it also
        /// sets the scheduling date and logs which source supplied it.
        /// </summary>
        private void UpdateTimelineClient(long clienteId, string escritorio, string telefoneContato, string telefone,
            string identificadorContato, string responsavel, string observacao, int versao,
            DateTime? versionDateTimeSyncNow, DateTime? schedulingdateSyncNow,
            long clienteVinculado, MultiConexaoSybase cx)
        {
            // When this is false, the scheduling SET fragment, its argument and the final log
            // entry are all left out together.
            bool updateScedulingDate = schedulingdateSyncNow.HasValue;

            DateTime dateNow = DateTime.Now;
            string doType = LocalizationStrings.DoTypeNow;

            // The date from the scheduling table for this client and responsible wins; the passed
            // date is used only when that lookup returns null.
            if (updateScedulingDate)
            {
                // SearchSchedulingDate returns null for an empty responsible, for no row, for a DB
                // NULL and for any query error.
                DateTime? schedulingDateNow = SearchSchedulingDate(clienteId, responsavel, cx);

                // Example: with no scheduling row and a passed _dateBase, dateNow becomes
                // _dateBase, which passes the check below because it is not earlier than
                // _dateBase.
                dateNow = schedulingDateNow ?? schedulingdateSyncNow.Value;
                // doType only feeds the log message and records which of the two sources was used.
                doType = schedulingDateNow.HasValue ? LocalizationStrings.DoTypeCustomerChanged : LocalizationStrings.DoTypeSchedulingDateSync;

                // A minimum or pre-1900 date from either source is replaced by the current time,
                // and doType is reset to match.
                if (dateNow == DateTime.MinValue || dateNow < _dateBase)
                {
                    dateNow = DateTime.Now;
                    doType = LocalizationStrings.DoTypeNow;
                }
            }

            // The UPDATE is assembled as base, SET fields, optional scheduling SET, then WHERE;
            // the arguments below follow the same grouping.
            StringBuilder commandModel = new StringBuilder();

            commandModel.Append(LocalizationStrings.QueryUpdateTimelineClientes);
            commandModel.Append(LocalizationStrings.QuerySetTimelineClientes);

            // The scheduling fragment is appended only when its argument is added further down, so
            // the two always appear together.
            if (updateScedulingDate)
            {
                commandModel.Append(LocalizationStrings.QuerySetDataAgendamento);
            }

            commandModel.Append(LocalizationStrings.QueryWhereTimelineClientes);

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = commandModel.ToString(),
                TableName = LocalizationStrings.TableTimelineClientesUpdate
            };

            // A null observacao is stored as an empty string; the other strings are passed as they
            // are.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColIdentificadorContato, identificadorContato);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColObservacao, observacao ?? string.Empty);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefone, telefone);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColAtivo, 1);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContato, telefoneContato);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContatoDigitos, CaptureDigits(telefoneContato));
            odbcManager.AddArgumentsValue(LocalizationStrings.ColVersao, versao);
            // A null version date is written as DB NULL instead of a default DateTime.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColDataVersao, versionDateTimeSyncNow.HasValue ? (object)versionDateTimeSyncNow.Value : DBNull.Value);

            // The scheduling argument comes after the version fields and before the WHERE keys, in
            // the same position as its SET fragment.
            if (updateScedulingDate)
            {
                odbcManager.AddArgumentsValue(LocalizationStrings.ColDataAgendamento, dateNow);
            }

            // The WHERE keys are client, office and linked client, so only the row for that link
            // is updated.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId.ToString());
            odbcManager.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteVinculado, clienteVinculado.ToString());

            // The update runs without checking how many rows it changed; when nothing matches, it
            // does nothing.
            cx.ExecuteCommand(odbcManager, false);

            // The log entry records client, responsible, observacao, the chosen date and its
            // source.
            if (updateScedulingDate)
            {
                LogUtil.Write(string.Format(LocalizationStrings.LogTimelineClientUpdated, new object[] { clienteId, responsavel, observacao, dateNow, doType }), Thread.CurrentThread.Name, LocalizationStrings.OperationUpdateTimelineClient, LocalizationStrings.LogInformation, cx);
            }
        }

        /// <summary>
        /// Decides, for an office, whether the message may be released and whether it must be
        /// cancelled, returning (proceed, cancel). Along the way it inserts or updates the client's
        /// timeline-client row. The branches are tried in order: all offices, an existing matching
        /// row, no row for the office, a contact with at least 5 messages, and finally the queue
        /// time of the origin timeline.
        /// </summary>
        public (bool, bool) CheckOfficeActiveCProcess(string escritorio, ContaFinanceiraIcebergMessage contaFinanceiraIceberg, long isMatriz, MultiConexaoSybase cx)
        {
            // A client not found in the clients table yields 0, and the steps below then run with
            // client id 0.
            long clienteId = SearchClientId(contaFinanceiraIceberg.parameters, cx);
            string telefone = contaFinanceiraIceberg.parameters.parameter01.contato.telefone?.ToString() ?? string.Empty;
            string telefoneContato = contaFinanceiraIceberg.parameters.parameter01.contato.telefoneContato?.ToString() ?? string.Empty;
            string identificadorContato = contaFinanceiraIceberg.parameters.parameter01.contato.identificador?.ToString() ?? string.Empty;
            string responsavel = contaFinanceiraIceberg.parameters.parameter01.contato.responsavel?.ToString() ?? string.Empty;
            string observacao = contaFinanceiraIceberg.parameters.parameter01.observacao?.ToString() ?? string.Empty;
            string timelineOrigem = contaFinanceiraIceberg.parameters.timelineOrigem?.ToString() ?? string.Empty;

            // The all-offices case never cancels and never blocks: it updates the linked row when
            // one exists and inserts one otherwise.
            if (escritorio == LocalizationStrings.TodosEscritorios)
            {
                // Only the first row's linked id is used when several match.
                long? clienteVinculado = SearchAttachedClientId(clienteId, escritorio, cx);

                // The update here passes version 1 and no version or scheduling dates, so the data
                // and scheduling columns are not set.
                if (clienteVinculado.HasValue)
                {
                    // The linked id just found is passed back as the WHERE key, so the update hits
                    // the row that was looked up.
                    UpdateTimelineClient(clienteId, escritorio, telefoneContato, telefone, identificadorContato, responsavel, observacao, 1, null, null, clienteVinculado.Value, cx);

                    LogUtil.Write(string.Format(LocalizationStrings.LogTimelineClientAttached, clienteId, clienteVinculado.Value), Thread.CurrentThread.Name, LocalizationStrings.OperationAttachTimelineClient, LocalizationStrings.LogInformation, cx);
                }
                else
                {
                    // Without a linked row a new one is inserted; the linked id it stores comes
                    // from IcebergClienteVinculoService, not from this lookup.
                    InsertTimelineClient(cx, clienteId, escritorio, responsavel, identificadorContato, isMatriz, contaFinanceiraIceberg);
                }

                // The all-offices path always releases and never cancels.
                return (true, false);
            }

            (long, string, string)? timelineCliente = SearchTimelineClient(clienteId, escritorio, telefone, telefoneContato, responsavel, cx);

            // SearchTimelineClient matched on client, office, normalized phones and responsible;
            // its first row gives the linked id, the current responsible and the identifier.
            if (timelineCliente.HasValue)
            {
                (long clienteVinculadoAtual, string responsavelAtual, string identificadorAtual) = timelineCliente.Value;

                // Both comparisons ignore case, so responsibles that differ only in case count as
                // the same.
                bool sameResponsavel = string.Equals(responsavelAtual, responsavel, StringComparison.OrdinalIgnoreCase);
                bool sameIdentificador = string.Equals(identificadorAtual, identificadorContato, StringComparison.OrdinalIgnoreCase);

                // When both fields already match, nothing is written and the message is released.
                if (sameResponsavel & sameIdentificador)
                {
                    return (true, false);
                }

                // A changed responsible is checked only when one is on record; an empty stored
                // responsible goes straight to the update below.
                if (!sameResponsavel && !string.IsNullOrEmpty(responsavelAtual))
                {
                    Services.IcebergResponsavelService responsavelService = new Services.IcebergResponsavelService(cx);

                    // A stored responsible who is in service blocks the message: (false, false)
                    // leaves the queue row pending for a later run.
                    if (responsavelService.IsResponsavelEmAtendimento(clienteId, responsavelAtual, cx))
                    {
                        LogUtil.Write(LocalizationStrings.AttentionResponsavelBloqueado + telefone + LocalizationStrings.AndTelefoneContato + telefoneContato, Thread.CurrentThread.Name, LocalizationStrings.OperationResponsavelBloqueado, LocalizationStrings.LogInformation, cx);

                        return (false, false);
                    }

                    // The stored responsible, not the incoming one, is what UpdateResponsavel
                    // writes.
                    UpdateResponsavel(clienteId, responsavelAtual, cx);
                }

                // The version is 1 unless the observacao marks the record as versioned and a
                // version row exists for the client and responsible.
                int versao = SearchVersion(clienteId, responsavel, observacao, cx);
                DateTime? dataVersao = SearchVersionDate(clienteId, clienteVinculadoAtual, cx);

                // The reference date is raised to _dateBase first, so UpdateTimelineClient always
                // receives a scheduling date and always sets the scheduling column on this path.
                UpdateTimelineClient(clienteId, escritorio, telefoneContato, telefone, identificadorContato, responsavel, observacao, versao, dataVersao, ClampToBaseDate(contaFinanceiraIceberg.parameters.dataReferencia), clienteVinculadoAtual, cx);

                return (true, false);
            }

            // With no timeline-client row at all for this client and office, a new row is inserted
            // and the message is released.
            if (!HasTimelineClient(clienteId, escritorio, cx))
            {
                InsertTimelineClient(cx, clienteId, escritorio, responsavel, identificadorContato, isMatriz, contaFinanceiraIceberg);

                return (true, false);
            }

            // The linked-timeline search runs only for contacts with at least 5 stored messages;
            // an empty identifier counts as 0.
            if (CountMessagesByContact(identificadorContato, cx) >= 5)
            {
                // Returns the first linked client whose timelines all match recent messages of
                // this contact, or null.
                long? cldClientesattached = SearchCurrentTimelineInformationByAttached(identificadorContato, clienteId, escritorio, cx);

                // On a match the responsible is synced, and the linked row is updated with the
                // version and version date.
                if (cldClientesattached.HasValue)
                {
                    // SyncResponsavel may write the stored responsible back, before
                    // UpdateTimelineClient writes the incoming one on the linked row.
                    SyncResponsavel(clienteId, cldClientesattached.Value, responsavel, cx);

                    int versao = SearchVersion(clienteId, responsavel, observacao, cx);
                    DateTime? dataVersao = SearchVersionDate(clienteId, cldClientesattached.Value, cx);

                    UpdateTimelineClient(clienteId, escritorio, telefoneContato, telefone, identificadorContato, responsavel, observacao, versao, dataVersao, ClampToBaseDate(contaFinanceiraIceberg.parameters.dataReferencia), cldClientesattached.Value, cx);

                    return (true, false);
                }

                // No qualifying linked client leads to a fresh insert, and the message is still
                // released.
                InsertTimelineClient(cx, clienteId, escritorio, responsavel, identificadorContato, isMatriz, contaFinanceiraIceberg);

                return (true, false);
            }

            (DateTime? dataInclusao, DateTime? dataEspera) = SearchNotificationDates(timelineOrigem, cx);

            // The origin timeline's queue dates decide the last case; only CanProcess inserts and
            // releases.
            if (MapQueueStatus(dataInclusao, dataEspera) == ProcessingTimeResult.CanProcess)
            {
                InsertTimelineClient(cx, clienteId, escritorio, responsavel, identificadorContato, isMatriz, contaFinanceiraIceberg);

                return (true, false);
            }

            // Any other queue status returns (true, true); ProcessNotification then moves the row
            // with cancel status.
            return (true, true);
        }

        /// <summary>
        /// True when the count query for client and office returns a positive total in its first
        /// row; an empty result counts as false.
        /// </summary>
        private bool HasTimelineClient(long clienteId, string escritorio, MultiConexaoSybase cx)
        {
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.TableName = LocalizationStrings.TableTimelineClientes;
            odbcManager.CommandModel = LocalizationStrings.QueryCountTimelineClientes;

            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);

            // The count query is expected to return a single row with the ColTotal column.
            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                if (dt.Rows.Count > 0)
                {
                    return Convert.ToInt32(dt.Rows[0][LocalizationStrings.ColTotal]) > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Inserts a new timeline-client row from the message. It gathers office data, the linked
        /// client from IcebergClienteVinculoService, phones, version and a scheduling date, then
        /// runs one INSERT.
        /// </summary>
        private void InsertTimelineClient(MultiConexaoSybase cx, long clienteId, string escritorio, string responsavel, string identificadorContato, long isMatriz, ContaFinanceiraIcebergMessage contaFinanceiraIceberg)
        {
            Services.IcebergClienteVinculoService vinculoService = new Services.IcebergClienteVinculoService();
            StringBuilder commandModel = new StringBuilder();

            commandModel.Length = 0;

            // When the office is not in the office table, the external code is null and the name
            // comes from FormatOfficeName.
            var (codigoExternoEscritorio, nomeEscritorio) = SearchOfficeData(escritorio, cx);
            // The linked id comes from the link service for the client, whatever the caller may
            // have looked up itself.
            long clienteVinculado = vinculoService.SearchClienteVinculado(clienteId, cx);
            // Reference dates before _dateBase are raised to it before being stored and before
            // serving as the scheduling fallback.
            DateTime dataReferencia = ClampToBaseDate(contaFinanceiraIceberg.parameters.dataReferencia);
            string observacao = contaFinanceiraIceberg.parameters.parameter01.observacao?.ToString() ?? string.Empty;
            string telefone = contaFinanceiraIceberg.parameters.parameter01.contato.telefone?.ToString() ?? string.Empty;
            string telefoneContato = contaFinanceiraIceberg.parameters.parameter01.contato.telefoneContato?.ToString() ?? string.Empty;
            int qtdVersion = SearchVersion(clienteId, responsavel, observacao, cx);
            // The stored scheduling date for client and responsible wins; the clamped reference
            // date is used only when the lookup returns null.
            DateTime cldVersionDateTimeSyncNow = SearchSchedulingDate(clienteId, responsavel, cx).GetValueOrDefault(dataReferencia);

            // Only a minimum or pre-1900 value is replaced by the current time; the clamped
            // reference date itself is at least _dateBase.
            if (cldVersionDateTimeSyncNow == DateTime.MinValue || cldVersionDateTimeSyncNow < _dateBase)
            {
                cldVersionDateTimeSyncNow = DateTime.Now;
            }

            string queryInsertTimelineClientes = LocalizationStrings.QueryInsertTimelineClientes;

            commandModel.Append(queryInsertTimelineClientes);

            ODBCManager odbcManager = new ODBCManager()
            {
                CommandModel = commandModel.ToString(),
                TableName = LocalizationStrings.TableTimelineClientes
            };

            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId.ToString());
            odbcManager.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColNomeEscritorio, nomeEscritorio);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteVinculado, clienteVinculado.ToString());
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefone, telefone);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContato, telefoneContato);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContatoDigitos, CaptureDigits(telefoneContato));
            odbcManager.AddArgumentsValue(LocalizationStrings.Matriz, isMatriz.ToString());
            odbcManager.AddArgumentsValue(LocalizationStrings.ColDataReferencia, dataReferencia);

            // An empty or null external office code is written as DB NULL.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColCodigoExternoEscritorio, 
                string.IsNullOrEmpty(codigoExternoEscritorio) ? (object)DBNull.Value : codigoExternoEscritorio);

            odbcManager.AddArgumentsValue(LocalizationStrings.ColIdentificadorContato, identificadorContato);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColObservacao, observacao);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColVersao, qtdVersion);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColDataAgendamento, cldVersionDateTimeSyncNow);

            // The insert runs on the caller's connection; this method opens no transaction of its
            // own.
            cx.ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Reads only the first matching queue row. A DB NULL in either date column yields null
        /// for that date.
        /// </summary>
        private (DateTime?, DateTime?) SearchNotificationDates(string timeline, MultiConexaoSybase cx)
        {
            // The lookup is by timeline id against the queue table. CheckOfficeActiveCProcess
            // passes timelineOrigem here, and an empty origin is sent as it is.
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.TableName = LocalizationStrings.TableSpccxx51;
            odbcManager.CommandModel = LocalizationStrings.QuerySelectDatasSpccxx51;

            odbcManager.AddArgumentsValue(LocalizationStrings.VPlmCdConta, timeline);

            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                if (dt.Rows.Count > 0)
                {
                    DateTime? dataInclusao = dt.Rows[0][LocalizationStrings.ColDataInclusao] as DateTime?;
                    DateTime? dataEspera = dt.Rows[0][LocalizationStrings.ColDataEspera] as DateTime?;
                    
                    return (dataInclusao, dataEspera);
                }

                // (null, null) makes MapQueueStatus return CanProcess, so an origin timeline with
                // no queue row leads to an insert.
                return (null, null);
            }
        }

        /// <summary>
        /// Returns the first linked client for this client and office that has at least 5
        /// timelines, each matched by a recent message of the contact, or null when none qualifies.
        /// </summary>
        private long? SearchCurrentTimelineInformationByAttached(string identificadorContato, long clienteId, string escritorio, MultiConexaoSybase cx)
        {
            // The candidates are the non-null linked ids from the timeline-client rows for this
            // client and office.
            List<long> timelinesAttached = SearchClientAttachedByIdPhoneNow(clienteId, escritorio, cx);

            // With no candidates, no timeline query runs.
            if (timelinesAttached.Count == 0)
            {
                return null;
            }

            // Candidates are tried in query order, and the first one that qualifies is returned.
            foreach (long cldRootclientid in timelinesAttached)
            {
                List<(DateTime, double, int)> timelines = SearchTimelinesAttachedByAttachedColumns(clienteId, cldRootclientid, cx);

                // Fewer than 5 timelines disqualifies a candidate without any message checks.
                if (timelines.Count >= 5)
                {
                    bool isValid = true;

                    // Every timeline must match, and the first mismatch stops the checks for this
                    // candidate.
                    foreach (var timeline in timelines)
                    {
                        // The attended-at code becomes the text compared against messages; a
                        // bypass code makes that comparison always pass.
                        var (cldAttendedat, isByPass) = ContractAttendedat(timeline.Item3);
                        var cldEffortnumber = ConvertEffortToInt(timeline.Item2);
                        var datesLastTenDays = GetDatesLastTenDays(timeline.Item1);

                        // Each check queries the contact's messages again, so a candidate with n
                        // timelines can cost up to n message queries.
                        if (!SearchLastTenDaysTimelineEquals(timeline.Item1, cldEffortnumber, cldAttendedat, identificadorContato, datesLastTenDays, isByPass, cx))
                        {
                            isValid = false;
                            break;
                        }
                    }

                    // isValid stays true only when the inner loop ran to the end without a
                    // mismatch.
                    if (isValid)
                    {
                        return cldRootclientid;
                    }
                }
            }

            // Reached when every candidate had fewer than 5 timelines or at least one unmatched
            // timeline.
            return null;            
        }

        /// <summary>
        /// Finds the timeline-client row for client, office, normalized phones and responsible,
        /// returning its linked id, responsible and identifier from the first row, or null when no
        /// row matches.
        /// </summary>
        private (long, string, string)? SearchTimelineClient(long clienteId, string escritorio, string telefone, string telefoneContato, string responsavel, MultiConexaoSybase cx)
        {
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.TableName = LocalizationStrings.TableTimelineClientes;

            // Both phones are trimmed, stripped of leading zeros and cut at the first '-' after
            // its first character before matching.
            string telefoneContatoNormalizado = ConvertPhoneNumberCanBeCallContato(telefoneContato);
            string telefoneNormalizado = ConvertPhoneNumberCanBeCallContato(telefone);

            odbcManager.CommandModel = LocalizationStrings.QuerySelectTimelineCliente;
            odbcManager.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId.ToString());
            odbcManager.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContato, telefoneContatoNormalizado);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefone, telefoneNormalizado);
            // The normalized contact phone is passed twice, under two argument names, for the two
            // places the query compares it.
            odbcManager.AddArgumentsValue(LocalizationStrings.ColTelefoneContatoComparacao, telefoneContatoNormalizado);
            odbcManager.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);

            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                // No matching row means the caller moves on to HasTimelineClient and the later
                // branches.
                if (dt.Rows.Count == 0)
                {
                    return null;
                }

                // The linked id of the first row becomes the WHERE key of the later
                // UpdateTimelineClient.
                long clienteVinculado = Convert.ToInt64(dt.Rows[0][LocalizationStrings.ColClienteVinculado]);
                // A DB NULL column turns into an empty string here, because DBNull.ToString
                // returns an empty string.
                string responsavelAtual = dt.Rows[0][LocalizationStrings.ColResponsavel]?.ToString() ?? string.Empty;
                string identificadorAtual = dt.Rows[0][LocalizationStrings.ColIdentificadorContato]?.ToString() ?? string.Empty;

                return (clienteVinculado, responsavelAtual, identificadorAtual);
            }
        }

        /// <summary>
        /// Writes the given responsible for the client and logs it; an empty responsible does
        /// nothing.
        /// </summary>
        private void UpdateResponsavel(long clienteId, string responsavel, MultiConexaoSybase cx)
        {
            // Returning early avoids writing an empty responsible.
            if (string.IsNullOrEmpty(responsavel))
            {
                return;
            }

            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QueryUpdateResponsavel,
                TableName = LocalizationStrings.TableResponsaveis
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            oodbc.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);

            cx.ExecuteCommand(oodbc, false);

            LogUtil.Write(string.Format(LocalizationStrings.LogResponsavelUpdated, responsavel, clienteId), Thread.CurrentThread.Name, LocalizationStrings.OperationUpdateResponsavel, LocalizationStrings.LogInformation, cx);
        }

        /// <summary>
        /// Compares the stored responsible of the client and linked client with the incoming one,
        /// case-insensitively. When the stored one is non-empty and differs, the stored one is
        /// passed to UpdateResponsavel.
        /// </summary>
        private void SyncResponsavel(long clienteId, long clienteVinculado, string responsavel, MultiConexaoSybase cx)
        {
            string responsavelAtual = SearchCurrentResponsavel(clienteId, clienteVinculado, cx);

            // An empty stored responsible or a case-only difference leaves everything as it is.
            if (!string.IsNullOrEmpty(responsavelAtual) && !string.Equals(responsavelAtual, responsavel, StringComparison.OrdinalIgnoreCase))
            {
                UpdateResponsavel(clienteId, responsavelAtual, cx);
            }
        }

        /// <summary>
        /// Returns the responsible of the first timeline-client row for client and linked client,
        /// or an empty string when there is no row or the value is DB NULL.
        /// </summary>
        private string SearchCurrentResponsavel(long clienteId, long clienteVinculado, MultiConexaoSybase cx)
        {
            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectResponsavelAtual,
                TableName = LocalizationStrings.TableTimelineClientes
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteVinculado, clienteVinculado);

            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                // The empty string makes SyncResponsavel skip its update.
                if (dt.Rows.Count == 0)
                {
                    return string.Empty;
                }

                return dt.Rows[0][LocalizationStrings.ColResponsavel]?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns the linked id of the first timeline-client row for client and office, or null
        /// when none exists.
        /// </summary>
        private long? SearchAttachedClientId(long clienteId, string escritorio, MultiConexaoSybase cx)
        {
            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectClienteVinculado,
                TableName = LocalizationStrings.TableTimelineClientes
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            oodbc.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);

            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                // A null result sends the all-offices branch to InsertTimelineClient.
                if (dt.Rows.Count == 0)
                {
                    return null;
                }

                return Convert.ToInt64(dt.Rows[0][LocalizationStrings.ColClienteVinculado]);
            }
        }

        /// <summary>
        /// Reads the linked-timeline version date for client and linked client and parses it from
        /// text. No row, DB NULL or empty text all give null.
        /// </summary>
        private DateTime? SearchVersionDate(long clienteId, long clienteVinculado, MultiConexaoSybase cx)
        {
            ODBCManager oodbc = new ODBCManager
            {
                CommandModel = LocalizationStrings.QuerySelectDataVersao,
                TableName = LocalizationStrings.TableTimelineVinculos
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteVinculado, clienteVinculado);

            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                // Only the first row is read; a DB NULL column counts the same as no row.
                if (dt.Rows.Count == 0 || dt.Rows[0][LocalizationStrings.ColDataVersaoVinculo] == DBNull.Value)
                {
                    return null;
                }

                string cldVersionTimelines = dt.Rows[0][LocalizationStrings.ColDataVersaoVinculo].ToString();

                if (string.IsNullOrEmpty(cldVersionTimelines))
                {
                    return null;
                }

                // The value is parsed from its text form with the current culture.
                return DateTime.Parse(cldVersionTimelines);
            }
        }

        /// <summary>
        /// Returns (external code, name) from the first office row. When the office is not found it
        /// returns (null, FormatOfficeName(escritorio)), which InsertTimelineClient writes as DB
        /// NULL and the formatted name.
        /// </summary>
        public (string, string) SearchOfficeData(string escritorio, MultiConexaoSybase cx)
        {
            string tableName = LocalizationStrings.TableEscritorios;

            ODBCManager oodbc = new ODBCManager()
            {
                CommandModel = LocalizationStrings.QuerySelectEscritorioFrom + tableName + LocalizationStrings.QueryWhereEscritorio,
                TableName = tableName
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColEscritorio, escritorio);

            // Both columns are read with ToString, so DB NULL values come back as empty strings
            // rather than null.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    string codigoExterno = dt.Rows[0][LocalizationStrings.ColCodigoExternoEscritorio].ToString();
                    string nomeEscritorio = dt.Rows[0][LocalizationStrings.ColNomeEscritorio].ToString();

                    return (codigoExterno, nomeEscritorio);
                }

                // Only the not-found path formats the name; stored names are returned as they are.
                return (null, FormatOfficeName(escritorio));
            }
        }

        /// <summary>
        /// Turns an office code into a display name. Listed special codes map to fixed names and
        /// the KeepOffice codes are returned as they are; any other code is capitalised, its
        /// separator normalized, and each following word capitalised unless it starts with one of
        /// the three lower-case words.
        /// </summary>
        private string FormatOfficeName(string escritorio)
        {
            // The prefix check below compares up to three characters of the text after each
            // separator with these words.
            string[] lowerCaseWords = new string[] { LocalizationStrings.OfficeNameLowerWord1, LocalizationStrings.OfficeNameLowerWord2, LocalizationStrings.OfficeNameLowerWord3 };

            // The fixed mappings are checked in order, before the general formatting.
            if (escritorio != null)
            {
                if (escritorio == LocalizationStrings.SpecialOffice1)
                {
                    return LocalizationStrings.SpecialOffice1Name;
                }

                if (escritorio == LocalizationStrings.TodosEscritorios)
                {
                    return LocalizationStrings.TodosEscritoriosName;
                }

                if (escritorio == LocalizationStrings.SpecialOffice2)
                {
                    return LocalizationStrings.SpecialOffice2Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice3)
                {
                    return LocalizationStrings.SpecialOffice3Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice4)
                {
                    return LocalizationStrings.SpecialOffice4Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice5)
                {
                    return LocalizationStrings.SpecialOffice5Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice6)
                {
                    return LocalizationStrings.SpecialOffice6Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice7)
                {
                    return LocalizationStrings.SpecialOffice7Name;
                }

                if (escritorio == LocalizationStrings.SpecialOffice8)
                {
                    return LocalizationStrings.SpecialOffice8Name;
                }

                // These codes keep their exact original casing.
                if (escritorio == LocalizationStrings.KeepOffice1 ||
                    escritorio == LocalizationStrings.KeepOffice2 ||
                    escritorio == LocalizationStrings.KeepOffice3)
                {
                    return escritorio;
                }
            }

            // First character upper case and the rest lower case, before the separator
            // replacement.
            string formatted = char.ToUpper(escritorio[0]).ToString() + escritorio.Substring(1).ToLower();
            // Normalizes the separator so that the word search below finds a single form.
            formatted = formatted.Replace(LocalizationStrings.OfficeNameSeparatorToReplace, LocalizationStrings.OfficeNameSeparator);

            // Starting at 1 makes the first search begin at position 2, so the word at the start
            // is left with the capital set above.
            int index = 1;

            // The loop ends when IndexOf returns -1, which the increment below turns into 0, or
            // when the position reaches the end of the string.
            while (index > 0 && index < formatted.Length)
            {
                // Searches for the next separator after the current position; index++ then points
                // at the first character after that separator.
                index = formatted.IndexOf(LocalizationStrings.OfficeNameSeparator, index + 1);
                index++;

                // The following word is capitalised unless its first three characters (fewer at
                // the end of the string) equal one of the lower-case words.
                if (index > 1 && index < formatted.Length &&
                    !lowerCaseWords.Contains(formatted.Substring(index, Math.Min(3, formatted.Length - index))))
                {
                    string firstLetter = formatted.Substring(index, 1);
                    formatted = formatted.Substring(0, index) + firstLetter.ToUpper() + formatted.Substring(index + 1);
                }
            }

            return formatted;
        }

        /// <summary>
        /// Returns the value unchanged when it is on or after _dateBase and _dateBase otherwise;
        /// for example DateTime.MinValue becomes _dateBase.
        /// </summary>
        private DateTime ClampToBaseDate(DateTime value)
        {
            // The comparison keeps a value equal to _dateBase as it is.
            if (!(value < _dateBase))
            {
                return value;
            }

            return _dateBase;
        }

        #region MetodosAuxiliares



        /// <summary>
        /// Strips leading zeros from the part before the first '-' and keeps the rest, dash
        /// included. Example: "0012-34" gives "12-34", "0045" gives "45" and "000" gives "0". Null
        /// or empty input is returned as it is.
        /// </summary>
        public static string CaptureDigits(string value)
        {
            string originalValue = value;
            string valueToReturn = originalValue;

            // Any exception restores the input unchanged, so callers always receive a string.
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return valueToReturn;
                }

                // Only the first '-' splits the value; later dashes stay in the suffix.
                int separatorIndex = originalValue.IndexOf('-');

                // A dash at index 0 leaves an empty prefix, and RemoveLeadingZeros returns it as
                // it is, so "-5" stays "-5".
                if (separatorIndex >= 0)
                {
                    string originalBranch = originalValue.Substring(0, separatorIndex);
                    string suffix = originalValue.Substring(separatorIndex);
                    string prefixClean = RemoveLeadingZeros(originalBranch);
                    valueToReturn = prefixClean + suffix;
                }
                else
                {
                    valueToReturn = RemoveLeadingZeros(valueToReturn);
                }
            }
            catch
            {
                // On failure the original value is returned, the same as the early return for
                // empty input.
                valueToReturn = originalValue;
            }

            return valueToReturn;
        }

        /// <summary>
        /// Drops leading '0' characters but always keeps the last one, so an all-zero string
        /// shrinks to "0" instead of becoming empty.
        /// </summary>
        private static string RemoveLeadingZeros(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Encontra a posição do primeiro número que não é zero
            int firstNonZeroIndex = 0;
            // The bound Length - 1 stops before the final character, so "000" stops at index 2 and
            // returns "0".
            while (firstNonZeroIndex < value.Length - 1 && value[firstNonZeroIndex] == '0')
            {
                firstNonZeroIndex++;
            }

            // Retorna a parte da string a partir desse número
            return value.Substring(firstNonZeroIndex);
        }

        /// <summary>
        /// Normalizes a phone for matching: trims it, removes every leading zero and cuts at the
        /// first '-' past position 0. Example: " 0011-22 " gives "11", "000" gives
        /// LocalizationStrings.Zero and "-12" stays "-12".
        /// </summary>
        private string ConvertPhoneNumberCanBeCallContato(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // Unlike RemoveLeadingZeros, TrimStart removes every leading zero, so an all-zero
            // number becomes empty here.
            value = value.Trim().TrimStart('0');

            // An all-zero number is mapped to LocalizationStrings.Zero rather than an empty
            // string.
            if (string.IsNullOrEmpty(value))
            {
                return LocalizationStrings.Zero;
            }

            // Only the part before the first dash is kept, so the two phone fields match on their
            // leading segment.
            int indexOfOffice = value.IndexOf('-');

            // A dash at index 0 is not treated as a separator, and the whole value is returned.
            if (indexOfOffice > 0)
            {
                return value.Substring(0, indexOfOffice);
            }

            return value;
        }

        /// <summary>
        /// Reads the current scheduling date for client and responsible from the first row. It
        /// returns null for an empty responsible, no row, DB NULL or any exception, so both callers
        /// can fall back to another date.
        /// </summary>
        private DateTime? SearchSchedulingDate(long clienteId, string responsavel, MultiConexaoSybase cx)
        {
            // No query runs for an empty responsible.
            if (string.IsNullOrEmpty(responsavel))
            {
                return null;
            }

            // Errors are logged at information level and turned into null, so a failed lookup
            // never stops an insert or update.
            try
            {
                ODBCManager oodbc = new ODBCManager()
                {
                    CommandModel = LocalizationStrings.QuerySelectDataAgendamento,
                    TableName = LocalizationStrings.TableAgendamentos
                };

                oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
                oodbc.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);

                using (DataTable dt = cx.GetDataTable(oodbc, false))
                {
                    // Only the first row counts, and its value must be a DateTime, since the cast
                    // below is direct.
                    if (dt.Rows.Count > 0 && dt.Rows[0][LocalizationStrings.ColAgendamentoAtual] != DBNull.Value)
                    {
                        return (DateTime)dt.Rows[0][LocalizationStrings.ColAgendamentoAtual];
                    }
                }
            }
            catch (Exception ex)
            {   
                // The exception text is appended to the log message; the method then falls through
                // and returns null.
                LogUtil.Write(LocalizationStrings.ErrorReadingSchedulingDate + ex.Message, Thread.CurrentThread.Name, LocalizationStrings.OperationSearchSchedulingDate, LocalizationStrings.LogInformation, _customerRegistrationNumber);
            }

            return null;
        }

        /// <summary>
        /// Returns the stored version for client and responsible only when the upper-cased
        /// observacao equals ObservacaoVersionada and the responsible is non-empty; in every other
        /// case it returns 1.
        /// </summary>
        private int SearchVersion(long clienteId, string responsavel, string observacao, MultiConexaoSybase cx)
        {
            // The observacao is upper-cased before the comparison, so its case does not matter.
            if (string.IsNullOrEmpty(observacao) || observacao.ToUpper() != LocalizationStrings.ObservacaoVersionada)
            {
                return 1;
            }

            // An empty responsible gives 1 without a query, even for a versioned observacao.
            if (string.IsNullOrEmpty(responsavel))
            {
                return 1;
            }

            ODBCManager oodbc = new ODBCManager()
            {
                CommandModel = LocalizationStrings.QuerySelectVersao,
                TableName = LocalizationStrings.TableAgendamentos
            };

            oodbc.AddArgumentsValue(LocalizationStrings.ColClienteId, clienteId);
            oodbc.AddArgumentsValue(LocalizationStrings.ColResponsavel, responsavel);

            // Only the first row's version column is read; with no row the method falls back to 1.
            using (DataTable dt = cx.GetDataTable(oodbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    return Convert.ToInt32(dt.Rows[0][LocalizationStrings.ColVersao]);
                }
            }

            return 1;
        }

        /// <summary>
        /// Returns true when the queue table has no row for the timeline, meaning it can be queued,
        /// and false when one exists or when the timeline is empty.
        /// </summary>
        private bool CheckTable(string timeline, MultiConexaoSybase cx)
        {
            // Process handles an empty timeline before calling here, so this branch only matters
            // for other callers.
            if (string.IsNullOrEmpty(timeline))
            {
                return false;
            }

            string tableName = LocalizationStrings.TableSpccxx51;
            ODBCManager odbcManager = new ODBCManager()
            {
                CommandModel = LocalizationStrings.QuerySelectFrom + tableName + LocalizationStrings.QueryWhereTimeline,
                TableName = tableName
            };

            odbcManager.AddArgumentsValue(LocalizationStrings.VPlmCdConta, timeline);

            // Only the row count matters; the selected columns are not read.
            using (DataTable dt = cx.GetDataTable(odbcManager, false))
            {
                // An empty result is the case that lets Process go on to insert.
                return dt.Rows.Count == 0;
            }
        }
        #endregion
    }
}
