/*
 * Drains pending rows from a transfer queue table, sends each one through a sender, and writes the
 * outcome back into the queue row. ProcessQueues runs the insert pass (queue type 1) and, only
 * when that pass returns Success, the update pass (type 2). A Delete row met in the update pass
 * starts a nested pass (type 3) over rows tied to that parent queue id. For each row, CreateRecord
 * builds a PublicationRecord and the sender returns a GeneralReturns value. A large switch turns
 * that value into status, attempt and next-attempt columns, and UpdateSendDates stamps dates
 * before the whole data set is saved after every row. The StopProcess flag and the connection are
 * shared with the base class, and helper methods run follow-up SQL for conflicts, missing
 * dependencies and payroll references.
 */
namespace Publication {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Threading;
    using ConexoesDBODBC.Util;
    using Newtonsoft.Json;
    using atendimento.Enums;
    using Configuration;
    using Core;
    using Onvio;
    using Processing;
    using Resources;
    using Transfer;

  /// <summary>
  /// Processor for the publication queues, built on TransferProcessorBase. The constructor wires in
  /// the sender and client, and the overrides below supply queue selection, the send filter, retry
  /// handling and cleanup for the base class.
  /// </summary>
  public class OnvioPublicationProcessor : TransferProcessorBase
  {
    private const string PublishFailedMessage = "Não foi possível publicar o documento. Clique em 'Reenviar' para tentar novamente.";
    private const int MaxAttempts = 10;

    /// <summary>
    /// Installs a SenderFactory sender and an OnvioPublicationClient. ConfigureClient later casts
    /// Client() back to OnvioPublicationClient, so replacing the client here with another type
    /// would make that cast throw.
    /// </summary>
    public OnvioPublicationProcessor()
    {
      this.SetSender(new SenderFactory());
      this.SetClient(new OnvioPublicationClient());
    }

    /// <summary>
    /// Hands the service config, the connection and the AtendimentoOnvio destination to the client,
    /// logs the stop reason when a stop was requested, and disconnects the client. It returns false
    /// when a stop is pending, so a true result means no stop was seen at the final check.
    /// </summary>
    protected override bool Prepare()
    {
      this.Client().SetServiceConfig(this.ServiceConfig);
      this.Client().SetConnection(this.Connection);
      this.Client().SetDestination(DestinationType.AtendimentoOnvio, false);

      if (this.IsStopRequested())
      {
        ExecutionLog.Write(Strings.StopLogText() + this.StopReason(), Thread.CurrentThread.Name, Strings.LogCategory(), 3L, Strings.Blank());
      }
      // Disconnect runs on both paths, whether or not a stop was requested.
      this.Client().Disconnect();

      // The stop flag is read again here, so a stop that arrives after the log line still makes
      // Prepare return false.
      return !this.IsStopRequested();
    }

    /// <summary>
    /// Delegates to the base overload, passing the payroll, publication and messenger publication
    /// groups together with the publication filter text.
    /// </summary>
    protected override bool ShouldSend(QueueRecord record)
    {
      return this.ShouldSend(record, ExecutionGroup.OnvioPayroll, ExecutionGroup.OnvioPublication, ExecutionGroup.OnvioMessengerPublication, Strings.PublicationFilter());
    }

    /// <summary>
    /// The update queue is read only after a fully successful insert pass. For example, if the
    /// insert pass ends with Warning or AbortRequest, update rows wait for a later cycle. The
    /// result of the last pass that ran is returned.
    /// </summary>
    protected override GeneralReturns ProcessQueues()
    {
      GeneralReturns generalReturns = this.ProcessQueue(1, 0L);
      if (generalReturns == GeneralReturns.Success)
        generalReturns = this.ProcessQueue(2, 0L);
      return generalReturns;
    }

    /// <summary>
    /// Reads one snapshot of pending queue rows and handles them in order. After each row, the
    /// whole data set is saved back. The pass ends early on Error, any AbortRequest variant, a
    /// single-record rule or a wait request. parentQueueId is used only by queue type 3, the nested
    /// pass over rows that belong to a Delete row.
    /// </summary>
    private GeneralReturns ProcessQueue(int queueType, long parentQueueId = 0L)
    {
      GeneralReturns generalReturns;
      bool stopAfterRecord = false;
      // StopProcess starts as true for every pass. Several switch branches below set it to false,
      // and the value left after the pass is what callers see through the property.
      this.StopProcess = true;
      // With no queue rows the loop never runs and Success is returned, so ProcessQueues goes on
      // to the update pass.
      generalReturns = GeneralReturns.Success;
      // Queue rows are read under ReadCommitted. The level is then lowered to ReadUncommitted for
      // the per-row sends, lookups and saves.
      this.SetIsolationLevel(SybaseIsolationLevel.ReadCommitted);
      bool sent;
      TransferDefinition definition;
      PublicationRecord record;
      ODBCManager queueCommand = this.BuildQueueCommand(queueType, parentQueueId);
      // The command's table name and the DataTable lookup below use the same name, so the rows
      // read here are the ones that UpdateDataSet writes back.
      queueCommand.TableName = Strings.QueueTableName();
      using (DataSet dataSet = this.Connection.GetDataSet(queueCommand))
      {
        this.SetIsolationLevel(SybaseIsolationLevel.ReadUncommitted);
        using (DataTable dataTable = dataSet.Tables[Strings.QueueTableName()])
        {
          foreach (DataRow row in dataTable.Rows)
          {
            // CreateRecord counts the current try: a row stored with 9 attempts yields a record
            // with Attempts() equal to 10, which is the value that all the thresholds below
            // compare against.
            record = this.CreateRecord(row);
            // Because && binds tighter than ||, records outside the publication, payroll and
            // banking groups always pass. Records in those three groups pass only when IsDue says
            // their scheduled time has come. Rows that fail this test are left untouched and cause
            // no save.
            if (record.Table().Group() != ExecutionGroup.OnvioPublication && record.Table().Group() != ExecutionGroup.OnvioPayroll && record.Table().Group() != ExecutionGroup.BankingAccountsPayable || this.IsDue(record))
            {
              // A Delete row in the update pass hands over to a nested pass over the rows whose
              // parent is this queue id, and then the update pass ends. The nested result becomes
              // this pass's result, and StopProcess is set to false only when that nested pass
              // succeeded. The Delete row itself is not changed here.
              if (queueType == 2 && record.Action() == ActionType.Delete)
              {
                generalReturns = this.ProcessQueue(3, record.QueueId());
                if (generalReturns == GeneralReturns.Success)
                  this.StopProcess = false;
                break;
              }
              record.Log(this.QueueLabel(queueType) + Strings.ProcessingRecordText() + record.QueueId().ToString());
              // The transfer definition is looked up from the row's table id, and its rules and
              // the record are loaded into the shared sender before ShouldSend and Send read them.
              definition = this.GetTransferDefinition((TransferTables) Convert.ToInt32(row[Strings.TableIdColumn()]));
              this.Sender().Rules = definition.Rules;
              this.Sender().Record = record;
              // Filtered-out rows get a zero send flag and are treated as Success, so the switch
              // below handles them like a delivered record. ProcessSuccess receives sent = false
              // for them, which skips capturing a remote id.
              sent = this.ShouldSend(record);
              if (sent)
              {
                // The destination comes from CurrentRules, which the base class keeps. The same
                // value steers the Success and Error branches below.
                generalReturns = this.Sender().Send(this.CurrentRules.Destination());
              }
              else
              {
                record.Log(this.QueueLabel(queueType) + Strings.NotSentText() + record.QueueId().ToString() + Strings.NotSentSuffix());
                row[Strings.SendFlagColumn()] = (object) 0;
                generalReturns = GeneralReturns.Success;
              }

              // The three post-send checks can override the sender's result with Warning, which
              // the switch then turns into a Warning status on the row.
              if (this.HasMessengerDocumentError(record, generalReturns))
              {
                this.RegisterPublicationErrors(record);
                generalReturns = GeneralReturns.Warning;
              }
              // The chatbot checks fire from the tenth attempt onward. The attempts column is then
              // reset to 0, so after the warning the row counts again from 1: a row stored with 9
              // attempts fails, gets a warning, and is saved with 0.
              if (this.IsChatbotResponseFailure(record, generalReturns))
              {
                this.RegisterWarning(record, WarningType.ResponseClientOnvioMessengerError);
                generalReturns = GeneralReturns.Warning;
                row[Strings.AttemptsColumn()] = (object) 0;
              }
              if (this.IsChatbotStatusFailure(record, generalReturns))
              {
                this.RegisterWarning(record, WarningType.ResendActionOnvioMessengerToDWError);
                generalReturns = GeneralReturns.Warning;
                row[Strings.AttemptsColumn()] = (object) 0;
              }
              // Each case writes status, attempts or next-attempt columns and may rewrite
              // generalReturns. The value left after the switch decides, further down, whether the
              // pass continues.
              switch (generalReturns)
              {
                case GeneralReturns.Success:
                  // For the messenger destination, the row is marked Success directly and
                  // ProcessSuccess is not called, so no remote id is captured. Except for the
                  // situation-update table, the conversation and the message with the record's
                  // guid are both updated to situation 4.
                  if (this.CurrentRules.Destination() == DestinationType.OnvioMessenger)
                  {
                    generalReturns = GeneralReturns.Success;
                    row[Strings.StatusColumn()] = (object) ActionStatus.Success;
                    if (record.Table().TableId() != TransferTables.ChatbotAtualizaSituacaoDW)
                    {
                      ODBCManager conversationCommand = new ODBCManager()
                      {
                        CommandModel = Strings.ChatbotConversationUpdateSql()
                      };
                      conversationCommand.AddArgumentsValue(Strings.SituationParameter(), (object) 4);
                      conversationCommand.AddArgumentsValue(Strings.RecordIdParameter(), (object) record.RecordGuid());
                      this.Connection.ExecuteCommand(conversationCommand, false);
                      ODBCManager messageCommand = new ODBCManager()
                      {
                        CommandModel = Strings.ChatbotMessageUpdateSql()
                      };
                      messageCommand.AddArgumentsValue(Strings.SituationParameter(), (object) 4);
                      messageCommand.AddArgumentsValue(Strings.RecordIdParameter(), (object) record.RecordGuid());
                      this.Connection.ExecuteCommand(messageCommand, false);
                    }
                  }
                  else if (this.CurrentRules.Destination() == DestinationType.ContaAzul || this.CurrentRules.Destination() == DestinationType.BankingAccountsPayable)
                  {
                    // The ContaAzul and accounts-payable destinations also only mark the row
                    // Success. Every other destination goes through ProcessSuccess, which may
                    // capture a remote id or count an attempt instead.
                    generalReturns = GeneralReturns.Success;
                    row[Strings.StatusColumn()] = (object) ActionStatus.Success;
                  }
                  else
                    generalReturns = this.ProcessSuccess(record, row, queueType, sent);
                  // A single-record rule ends the pass after this row, even on success.
                  stopAfterRecord = this.CurrentRules.SingleRecord();
                  break;
                // ProcessSuccess runs first so a remote id can still be captured. The status is
                // then forced to Success, overwriting whatever ProcessSuccess wrote, while the
                // result it returned is kept.
                case GeneralReturns.IgnoreWaitOnSuccess:
                  generalReturns = this.ProcessSuccess(record, row, queueType, sent);
                  this.StopProcess = false;
                  row[Strings.StatusColumn()] = (object) ActionStatus.Success;
                  stopAfterRecord = this.CurrentRules.SingleRecord();
                  break;
                // When the global ignore flag or the queue's IgnoreRetries option is set, the row
                // is left as it is, without even storing the attempt. Otherwise the attempt is
                // stored, and from the tenth attempt RetryOrFail decides the outcome. Unless
                // RetryOrFail changes it, the result stays AbortRequest and ends the pass.
                case GeneralReturns.AbortRequest:
                  bool ignoreRetries = false;
                  // Queue settings are looked up by the record's queue key. When none are found,
                  // ignoreRetries stays false.
                  QueueSettings queueSettings = new QueueSettingsRepository().Find(record.QueueKey());
                  if (queueSettings != null)
                    ignoreRetries = queueSettings.Options().IgnoreRetries();
                  if (ExecutionFlags.IgnoreAbort() || ignoreRetries)
                    break;
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  if (record.Attempts() >= 10L)
                    generalReturns = this.RetryOrFail(row, record);
                  break;
                // Unlike AbortRequest, no queue settings are consulted and the tenth attempt goes
                // straight to MarkAsError, which returns Error.
                case GeneralReturns.AbortRequestWithoutWarning:
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  if (record.Attempts() >= 10L)
                    generalReturns = this.MarkAsError(row, record);
                  break;
                // Each internal server error stores the attempt and a next-attempt date from
                // RetrySchedule. The fourth attempt, the first above 3, marks the row as an error.
                // Below that threshold the result is left unchanged; it is not in the list of
                // results that stop the pass, so processing moves on to the next row.
                case GeneralReturns.ErroPublicacaoInternalServerError:
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  row[Strings.NextAttemptColumn()] = (object) RetrySchedule.NextDate(-126, (int) record.Attempts());
                  if (record.Attempts() > 3L)
                  {
                    record.SetStatusMessage(Strings.InternalServerErrorText() + record.ErrorMessage());
                    generalReturns = this.MarkAsError(row, record);
                  }
                  break;
                // A record the destination cannot find is closed as Success, without counting an
                // attempt.
                case GeneralReturns.RecordNotFound:
                  row[Strings.StatusColumn()] = (object) ActionStatus.Success;
                  stopAfterRecord = this.CurrentRules.SingleRecord();
                  break;
                // Only tables whose return body carries a warning message go through
                // ProcessSuccess to capture the remote id. The status is then set to Warning in
                // every case.
                case GeneralReturns.Warning:
                  if (record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                  {
                    generalReturns = this.ProcessSuccess(record, row, queueType, sent);
                  }
                  row[Strings.StatusColumn()] = (object) ActionStatus.Warning;
                  break;
                // For the partner table, when partner settings are enabled, the result counts as
                // Success and attempts are stored. From the third attempt the row is marked as an
                // error with retry-later set. Any other table has its company remote ids reset,
                // and the pass is aborted so the row is picked up again later.
                case GeneralReturns.CompanyNotFound:
                  if (this.HandlesPartnerTable(record))
                  {
                    generalReturns = GeneralReturns.Success;
                    this.StopProcess = true;
                    row[Strings.AttemptsColumn()] = (object) record.Attempts();
                    if (record.Attempts() >= 3L)
                    {
                      record.SetRetryLater(true);
                      generalReturns = this.MarkAsError(row, record);
                    }
                    break;
                  }
                  this.ResetRemoteIds(record);
                  this.StopProcess = false;
                  generalReturns = GeneralReturns.AbortRequest;
                  break;
                // The row is set back to Pending, the payroll reference is rebuilt through
                // SyncPayrollReference, and the pass is aborted.
                case GeneralReturns.EmployeeNotFound:
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  this.SyncPayrollReference(record, definition);
                  this.StopProcess = false;
                  generalReturns = GeneralReturns.AbortRequest;
                  break;
                // The record's remote id is cleared in its source table and the pass is aborted.
                // The row's status is left as it was, so the record is sent again as new.
                case GeneralReturns.ReinsertRecord:
                  this.ClearLocalReference(record, definition);
                  this.StopProcess = false;
                  generalReturns = GeneralReturns.AbortRequest;
                  break;
                // The remote id is taken from the conflict response. When that works, it is
                // written into the source table and the row goes back to Pending, so the next send
                // updates the existing remote record. When it fails, the result from
                // ResolveRemoteId decides what happens next.
                case GeneralReturns.ConflictedInsertion:
                  record.Log(this.QueueLabel(queueType) + Strings.ConflictDetectedText() + record.ErrorMessage());
                  generalReturns = this.ResolveRemoteId(record, row, queueType);
                  if (generalReturns != GeneralReturns.Success)
                    break;
                  record.Log(this.QueueLabel(queueType) + Strings.ConflictClearingText());
                  this.UpdateLocalReference(record, definition);
                  record.Log(this.QueueLabel(queueType) + Strings.ConflictRequeuedText());
                  generalReturns = GeneralReturns.AbortRequest;
                  this.StopProcess = false;
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  break;
                // A missing-field error tries to queue the records this one depends on. In a
                // nested delete pass for payroll, the row is closed with status SQLCommand and a
                // fresh Pending copy is inserted. In every other case the pass is aborted with the
                // row unchanged. If queuing the dependencies fails, attempts are counted as for
                // AbortRequest.
                case GeneralReturns.MissingRequiredFields:
                  record.Log(this.QueueLabel(queueType) + Strings.MissingFieldsText() + record.ErrorMessage());
                  if (this.EnqueueDependencies(record))
                  {
                    if (queueType == 3 && record.Table().Group() == ExecutionGroup.OnvioPayroll)
                    {
                      generalReturns = GeneralReturns.Success;
                      row[Strings.StatusColumn()] = (object) ActionStatus.SQLCommand;
                      this.ReinsertAsPending(record);
                      break;
                    }
                    generalReturns = GeneralReturns.AbortRequest;
                    break;
                  }
                  record.Log(this.QueueLabel(queueType) + Strings.DependenciesNotQueuedText());
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  if (record.Attempts() >= 10L)
                    generalReturns = this.RetryOrFail(row, record);
                  break;
                // A record without access is treated as delivered and closed as Success.
                case GeneralReturns.WithoutAccessOnOnvio:
                  generalReturns = GeneralReturns.Success;
                  row[Strings.StatusColumn()] = (object) ActionStatus.Success;
                  break;
                // After the remote id is resolved, a copy of the row is added as a new queue
                // entry, and the current row becomes action 2 and Pending. Both changes reach the
                // database in the save below, and the pass then aborts.
                case GeneralReturns.ConflictedInclusionByCustomizedKey:
                  record.Log(this.QueueLabel(queueType) + Strings.CustomKeyConflictText() + record.ErrorMessage());
                  generalReturns = this.ResolveRemoteId(record, row, queueType);
                  if (generalReturns != GeneralReturns.Success)
                    break;
                  record.Log(this.QueueLabel(queueType) + Strings.CustomKeyDuplicatingText());
                  this.DuplicateQueueRow(record, dataTable, row);
                  record.Log(this.QueueLabel(queueType) + Strings.CustomKeyRequeuedText());
                  generalReturns = GeneralReturns.AbortRequest;
                  this.StopProcess = false;
                  break;
                // The BR client results keep the row queued, as Pending or WaitingPriorities,
                // while returning Success so the pass continues with the next row.
                case GeneralReturns.ErrorEnvioBRClient:
                  generalReturns = GeneralReturns.Success;
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  break;
                case GeneralReturns.BRClientAtualizarStatus:
                  generalReturns = GeneralReturns.Success;
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  break;
                case GeneralReturns.BRClientWaitingPriorities:
                  generalReturns = GeneralReturns.Success;
                  row[Strings.StatusColumn()] = (object) ActionStatus.WaitingPriorities;
                  break;
                // The attempt is stored with retry-later set. UpdateSendDates then turns this
                // result into Success, so the pass continues.
                case GeneralReturns.DranenexParametrosErroServidor:
                  this.StopProcess = true;
                  record.SetRetryLater(true);
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  break;
                // Works like the internal server error case with its own schedule code, but allows
                // up to six attempts: the seventh marks the row as an error.
                case GeneralReturns.ErroPublicacaoDocuments:
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  row[Strings.NextAttemptColumn()] = (object) RetrySchedule.NextDate(-125, (int) record.Attempts());
                  if (record.Attempts() > 6L)
                  {
                    record.SetStatusMessage(Strings.InternalServerErrorText() + record.ErrorMessage());
                    generalReturns = this.MarkAsError(row, record);
                  }
                  break;
                // From the sixth attempt the row is marked as an error. Before that, the next
                // attempt is scheduled from the attempt count and the current time.
                case GeneralReturns.ErroPublicacaoTooManyRequests:
                  row[Strings.AttemptsColumn()] = (object) record.Attempts();
                  if (record.Attempts() > 5L)
                  {
                    record.SetStatusMessage(Strings.TooManyRequestsText());
                    generalReturns = this.MarkAsError(row, record);
                    break;
                  }
                  row[Strings.NextAttemptColumn()] = (object) RetrySchedule.NextDate((int) record.Attempts(), DateTime.Now);
                  record.Log(Strings.TooManyRequestsText());
                  break;
                // Only the Pending status is written here. The case for
                // CancelProcessingWaitNextCycle below is not run for this row, so its next-attempt
                // dates are not applied.
                case GeneralReturns.RateLimitExceeded:
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  record.Log(RateLimit.Message());
                  generalReturns = GeneralReturns.CancelProcessingWaitNextCycle;
                  break;
                // The rate-limit date and count take precedence over the retry-after pair. When
                // neither is set, only the Pending status is written.
                case GeneralReturns.CancelProcessingWaitNextCycle:
                  row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                  if (record.RateLimitDate().HasValue)
                  {
                    row[Strings.NextAttemptColumn()] = (object) record.RateLimitDate().Value;
                    row[Strings.AttemptsColumn()] = (object) record.RateLimitAttempts();
                    break;
                  }
                  if (!record.RetryAfterDate().HasValue)
                    break;
                  row[Strings.NextAttemptColumn()] = (object) record.RetryAfterDate().Value;
                  row[Strings.AttemptsColumn()] = (object) record.RetryAfterAttempts();
                  break;
                // The row is left untouched, and this result ends the pass.
                case GeneralReturns.AbortRequestDontVerifyRetry:
                  break;
                case GeneralReturns.WebExceptionUpload:
                case GeneralReturns.ErrorServicoIndisponivelEFDReinf:
                case GeneralReturns.ErrorDiferenteDeXMLEFDReinf:
                case GeneralReturns.ErrorMaiorQuePermitidoEFDReinf:
                case GeneralReturns.ErrorExcessoConexoesEFDReinf:
                case GeneralReturns.ErrorCertificadoEFDReinf:
                case GeneralReturns.ErrorOcorrenciasEFDReinf:
                case GeneralReturns.ErrorConsultaBRClient:
                case GeneralReturns.CompanyAlterationNotFound:
                case GeneralReturns.CompanyExistsOnDA:
                case GeneralReturns.IgnoreAction:
                case GeneralReturns.Error:
                case GeneralReturns.None:
                default:
                  // StatusMapper turns the result into a row status, falling back to Error.
                  row[Strings.StatusColumn()] = (object) StatusMapper.ToActionStatus((int) generalReturns, ActionStatus.Error);
                  if (generalReturns == GeneralReturns.Error)
                  {
                    record.Log(this.QueueLabel(queueType) + Strings.SendErrorText() + record.ErrorMessage());
                    // For ContaAzul and accounts payable, errors count attempts, and the tenth
                    // attempt marks the row as an error.
                    if (this.CurrentRules.Destination() == DestinationType.ContaAzul || this.CurrentRules.Destination() == DestinationType.BankingAccountsPayable)
                    {
                      row[Strings.AttemptsColumn()] = (object) record.Attempts();
                      if (record.Attempts() >= 10L)
                        generalReturns = this.MarkAsError(row, record);
                    }
                    else if (record.Table()?.Group() == ExecutionGroup.OnvioPublication && !this.MarkPublicationError(record))
                    {
                      // The publication branch reaches here only when MarkPublicationError returns
                      // false for a publication record, which happens only when its body throws.
                      // The row is then retried ten minutes later.
                      row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
                      row[Strings.NextAttemptColumn()] = (object) DateTime.Now.AddMinutes(10.0);
                    }
                  }
                  // Every result handled in this default branch honours the single-record rule.
                  stopAfterRecord = this.CurrentRules.SingleRecord();
                  break;
              }
              // Must run before the data set is saved, because it sets LastSent and may turn a
              // Dranenex server error into Success.
              this.UpdateSendDates(row, record, ref generalReturns);
              // The whole data set is saved after each row, including the added rows from
              // DuplicateQueueRow and the send flags of skipped rows. A failed save turns the
              // result into Error, so the pass stops.
              try
              {
                this.Connection.UpdateDataSet(dataSet, queueCommand, false);
              }
              catch (Exception ex)
              {
                record.Log(this.QueueLabel(queueType) + Strings.QueueUpdateErrorText() + ex.Message);
                generalReturns = GeneralReturns.Error;
              }
              // The rules counter of the row's definition is reset to zero after every handled
              // row.
              definition.Rules.ResetCounter(0L);
              stopAfterRecord = stopAfterRecord || this.CurrentRules.WaitRequested();
              // Only these results, a single-record rule or a wait request end the pass. Results
              // such as Warning, RecordNotFound or the capped retry results let the loop move on
              // to the next row.
              if (generalReturns == GeneralReturns.Error || generalReturns == GeneralReturns.AbortRequest || generalReturns == GeneralReturns.AbortRequestDontVerifyRetry || generalReturns == GeneralReturns.AbortRequestWithoutWarning || stopAfterRecord)
                break;
            }
          }
        }
      }
      return generalReturns;
    }

    /// <summary>
    /// Uses local time, and a record scheduled for exactly now counts as due.
    /// </summary>
    private bool IsDue(PublicationRecord record)
    {
      return record.ScheduledFor() <= DateTime.Now;
    }

    /// <summary>
    /// First deletes the messenger errors and warnings already stored for this record's group,
    /// table id and queue id, so only the current set remains. It then lists the stored errors for
    /// the record's guid and registers one PublicationOnvioMessengerError warning for each row
    /// whose notify column is true. Each warning carries that row's JSON and a description ending
    /// with the record's error message.
    /// </summary>
    private void RegisterPublicationErrors(PublicationRecord record)
    {
      string deleteErrorsSql = Strings.DeleteMessengerErrorsSql();
      ODBCManager odbcManager1 = new ODBCManager()
      {
        CommandModel = deleteErrorsSql,
        TableName = Strings.MessengerErrorsTable()
      };
      odbcManager1.AddArgumentsValue(Strings.GroupColumn(), (object) (int) record.Table().Group());
      odbcManager1.AddArgumentsValue(Strings.TableIdColumn(), (object) (int) record.Table().TableId());
      odbcManager1.AddArgumentsValue(Strings.QueueIdArgument(), (object) record.QueueId());
      this.Connection.ExecuteCommand(odbcManager1, false);
      string deleteWarningsSql = Strings.DeleteMessengerWarningsSql();
      ODBCManager odbcManager2 = new ODBCManager()
      {
        CommandModel = deleteWarningsSql,
        TableName = Strings.MessengerWarningsTable()
      };
      odbcManager2.AddArgumentsValue(Strings.GroupColumn(), (object) (int) record.Table().Group());
      odbcManager2.AddArgumentsValue(Strings.TableIdColumn(), (object) (int) record.Table().TableId());
      odbcManager2.AddArgumentsValue(Strings.QueueIdArgument(), (object) record.QueueId());
      this.Connection.ExecuteCommand(odbcManager2, false);
      string errorListSql = Strings.MessengerErrorListSql();
      ODBCManager odbcManager3 = new ODBCManager()
      {
        CommandModel = errorListSql,
        TableName = Strings.MessengerErrorListTable()
      };
      odbcManager3.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
      odbcManager3.AddArgumentsValue(Strings.NotifyColumn(), (object) Strings.NotifyFlag());
      // Rows whose notify column is false are read but not registered.
      foreach (DataRow row in this.Connection.GetDataTable(odbcManager3, false).Rows)
      {
        bool notify = (bool) row[Strings.NotifyColumn()];
        string json = row[Strings.ErrorJsonColumn()].ToString();
        if (notify)
        {
          WarningRecorder recorder = new WarningRecorder();
          recorder.SetConnection(this.Connection);
          recorder.Record = record;
          string description = Strings.MessengerErrorDescription() + record.ErrorMessage();
          recorder.Register(record.QueueId(), json, WarningType.PublicationOnvioMessengerError, description);
        }
      }
    }

    /// <summary>
    /// Clears the messenger errors and warnings for the record the same way as
    /// RegisterPublicationErrors, then registers a single warning of the given type. Its JSON body
    /// is an envelope whose payload holds only the record's guid, and its description is null.
    /// </summary>
    private void RegisterWarning(PublicationRecord record, WarningType warning)
    {
      string deleteErrorsSql = Strings.DeleteMessengerErrorsSql();
      ODBCManager odbcManager1 = new ODBCManager()
      {
        CommandModel = deleteErrorsSql,
        TableName = Strings.MessengerErrorsTable()
      };
      odbcManager1.AddArgumentsValue(Strings.GroupColumn(), (object) (int) record.Table().Group());
      odbcManager1.AddArgumentsValue(Strings.TableIdColumn(), (object) (int) record.Table().TableId());
      odbcManager1.AddArgumentsValue(Strings.QueueIdArgument(), (object) record.QueueId());
      this.Connection.ExecuteCommand(odbcManager1, false);
      string deleteWarningsSql = Strings.DeleteMessengerWarningsSql();
      ODBCManager odbcManager2 = new ODBCManager()
      {
        CommandModel = deleteWarningsSql,
        TableName = Strings.MessengerWarningsTable()
      };
      odbcManager2.AddArgumentsValue(Strings.GroupColumn(), (object) (int) record.Table().Group());
      odbcManager2.AddArgumentsValue(Strings.TableIdColumn(), (object) (int) record.Table().TableId());
      odbcManager2.AddArgumentsValue(Strings.QueueIdArgument(), (object) record.QueueId());
      this.Connection.ExecuteCommand(odbcManager2, false);
      WarningRecorder recorder = new WarningRecorder();
      recorder.SetConnection(this.Connection);
      recorder.Record = record;
      RequestEnvelope<MessengerIdPayload> envelope = new RequestEnvelope<MessengerIdPayload>();
      envelope.Data = new MessengerIdPayload();
      envelope.Data.Id = record.RecordGuid();
      // Json.NET serializes the envelope, so the stored JSON follows the property names of
      // RequestEnvelope and MessengerIdPayload.
      recorder.Register(record.QueueId(), JsonConvert.SerializeObject((object) envelope), warning, (string) null);
    }

    /// <summary>
    /// Applies only to the messenger documents table after an Error result. It selects the table's
    /// key column for the record's guid with the notify argument and returns the notify value of
    /// the last row read. With no rows it returns false and the result is left unchanged.
    /// </summary>
    private bool HasMessengerDocumentError(PublicationRecord record, GeneralReturns result)
    {
      bool flag = false;
      if (record.Table().TableId() == TransferTables.PublicacaoDocumentsOnvioMessenger && result == GeneralReturns.Error)
      {
        string cmdText = Strings.DocumentErrorSelectSql() + record.Table().KeyColumn() + Strings.DocumentErrorFromSql() + record.Table().TableName() + Strings.DocumentErrorWhereSql();
        ODBCManager odbcManager1 = new ODBCManager()
        {
          CommandModel = cmdText,
          TableName = Strings.DocumentErrorTable()
        };
        odbcManager1.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
        odbcManager1.AddArgumentsValue(Strings.NotifyColumn(), (object) Strings.NotifyFlag());
        foreach (DataRow row in this.Connection.GetDataTable(odbcManager1, false).Rows)
          flag = (bool) row[Strings.NotifyColumn()];
      }
      return flag;
    }

    /// <summary>
    /// True from the tenth attempt onward for a non-Success result on the chatbot response table.
    /// For example, a row stored with 9 attempts fails on its tenth try and qualifies.
    /// </summary>
    private bool IsChatbotResponseFailure(PublicationRecord record, GeneralReturns result)
    {
      bool flag = false;
      if (record.Table().TableId() == TransferTables.ChatbotResposta && result != GeneralReturns.Success && record.Attempts() >= 10L)
        flag = true;
      return flag;
    }

    /// <summary>
    /// Same rule as IsChatbotResponseFailure, applied to the situation-update table.
    /// </summary>
    private bool IsChatbotStatusFailure(PublicationRecord record, GeneralReturns result)
    {
      bool flag = false;
      if (record.Table().TableId() == TransferTables.ChatbotAtualizaSituacaoDW && result != GeneralReturns.Success && record.Attempts() >= 10L)
        flag = true;
      return flag;
    }

    /// <summary>
    /// Passes the two publication groups to the base RetryOrFail, which decides whether the row is
    /// retried or fails.
    /// </summary>
    protected override GeneralReturns RetryOrFail(DataRow dataRow, QueueRecord record)
    {
      return this.RetryOrFail(dataRow, record, ExecutionGroup.OnvioPublication, ExecutionGroup.OnvioMessengerPublication);
    }

    /// <summary>
    /// Builds the stored error text: the response message when there is one, otherwise the default
    /// text followed by the detail prefix and the record's error message. The row becomes Error,
    /// the execution group is marked WithError, and the sender is reset. Attempts go back to 0, so
    /// a requeued row starts counting again. Returning Error ends the current pass.
    /// </summary>
    private GeneralReturns MarkAsError(DataRow row, QueueRecord record)
    {
      StringBuilder stringBuilder = new StringBuilder();
      if (string.IsNullOrEmpty(record.ResponseMessage()))
      {
        stringBuilder.Append(Strings.DefaultErrorText());
        stringBuilder.Append(Strings.DefaultErrorDetailText() + record.ErrorMessage());
      }
      else
      {
        stringBuilder.Append(record.ResponseMessage());
      }
      record.SetErrorMessage(stringBuilder.ToString());
      row[Strings.StatusColumn()] = (object) ActionStatus.Error;
      this.ExecutionStatus.Update(ExecutionGroupStatus.WithError);
      this.Sender().Reset();
      row[Strings.AttemptsColumn()] = (object) 0;
      return GeneralReturns.Error;
    }

    /// <summary>
    /// Returns false for a null record, a null table or any group other than OnvioPublication. For
    /// a publication record, it fills in a default error message when none is set, flags
    /// retry-later, resets the sender and marks the group WithError. It returns true unless one of
    /// those steps throws, in which case the exception is logged and false is returned.
    /// </summary>
    internal bool MarkPublicationError(PublicationRecord record)
    {
      if (record == null || record.Table() == null || record.Table().Group() != ExecutionGroup.OnvioPublication)
        return false;
      try
      {
        if (string.IsNullOrEmpty(record.ErrorMessage()))
          record.SetErrorMessage(Strings.PublicationErrorText());
        record.SetRetryLater(true);
        this.Sender().Reset();
        this.ExecutionStatus.Update(ExecutionGroupStatus.WithError);
        return true;
      }
      catch (Exception ex)
      {
        record.Log(Strings.PublicationErrorFailedText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Maps queue types 1, 2 and 3 to their log labels. Any other value gives the blank text.
    /// </summary>
    private string QueueLabel(int queueType)
    {
      string str = Strings.Blank();
      switch (queueType)
      {
        case 1:
          str = Strings.InsertQueueLabel();
          break;
        case 2:
          str = Strings.UpdateQueueLabel();
          break;
        case 3:
          str = Strings.DeleteQueueLabel();
          break;
      }
      return str;
    }

    /// <summary>
    /// Looks for a sent insert of the same table and guid, binding action 1 and status 1 with the
    /// pending filter and the reference order clause. It copies the first row's remote id and
    /// delete path into the record, and the document id when that column is not null. Returns true
    /// only when a row was found.
    /// </summary>
    private bool LoadLastSentReference(PublicationRecord record)
    {
      StringBuilder stringBuilder = new StringBuilder();
      bool flag = false;
      stringBuilder.Append(Strings.ReferenceSelectClause());
      stringBuilder.Append(Strings.ReferenceColumnsClause());
      stringBuilder.Append(Strings.ReferenceFromClause());
      stringBuilder.Append(Strings.ReferenceJoinClause());
      stringBuilder.Append(Strings.PendingFilterClause());
      stringBuilder.Append(Strings.ReferenceStatusClause());
      stringBuilder.Append(Strings.ReferenceActionClause());
      stringBuilder.Append(Strings.ReferenceOrderClause());
      ODBCManager odbcManager = new ODBCManager()
      {
        CommandModel = stringBuilder.ToString(),
        TableName = Strings.ReferenceTable()
      };
      odbcManager.AddArgumentsValue(Strings.TableIdColumn(), (object) (int) record.Table().TableId());
      odbcManager.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
      odbcManager.AddArgumentsValue(Strings.ActionColumn(), (object) 1);
      odbcManager.AddArgumentsValue(Strings.StatusColumn(), (object) 1);
      using (DataTable dataTable = this.Connection.GetDataTable(odbcManager, false))
      {
        if (dataTable.Rows.Count > 0)
        {
          record.SetRemoteId((Guid) dataTable.Rows[0][Strings.RemoteIdColumn()]);
          record.SetDeletePath(dataTable.Rows[0][Strings.DeletePathColumn()].ToString());
          if (!(dataTable.Rows[0][Strings.DocumentIdColumn()] is DBNull))
            record.SetDocumentId((Guid) dataTable.Rows[0][Strings.DocumentIdColumn()]);
          flag = true;
        }
      }
      return flag;
    }

    /// <summary>
    /// The BuildQueueSql overloads wrap a single status into an array. The default is Pending with
    /// the default order clause.
    /// </summary>
    protected virtual string BuildQueueSql(int queueType, long parentQueueId = 0L)
    {
      return this.BuildQueueSql(queueType, ActionStatus.Pending, Strings.DefaultOrderClause(), parentQueueId);
    }

    protected string BuildQueueSql(int queueType, ActionStatus status, string orderClause, long parentQueueId)
    {
      return this.BuildQueueSql(queueType, new ActionStatus[1]
      {
        status
      }, orderClause, parentQueueId);
    }

    /// <summary>
    /// The BuildQueueCommand overloads mirror BuildQueueSql but produce a parameterized command.
    /// ProcessQueue uses the default overload, which again means Pending with the default order
    /// clause.
    /// </summary>
    protected virtual ODBCManager BuildQueueCommand(int queueType, long parentQueueId = 0L)
    {
      return this.BuildQueueCommand(queueType, ActionStatus.Pending, Strings.DefaultOrderClause(), parentQueueId);
    }

    protected virtual ODBCManager BuildQueueCommand(int queueType, ActionStatus status, string orderClause, long parentQueueId)
    {
      return this.BuildQueueCommand(queueType, new ActionStatus[1]
      {
        status
      }, orderClause, parentQueueId);
    }

    /// <summary>
    /// Writes all values straight into the SQL text: the status codes joined by the separator, the
    /// allowed tables from AllowedTablesList and a queue filter. Types 1 and 2 append the literal 4
    /// to their filter with the given order clause, and type 3 appends the parent queue id with its
    /// own order. Any other queue type adds no filter and no order.
    /// </summary>
    protected string BuildQueueSql(int queueType, ActionStatus[] statuses, string orderClause, long parentQueueId)
    {
      StringBuilder stringBuilder = new StringBuilder();
      List<string> stringList = new List<string>();
      string order = Strings.Blank();
      string tableList = this.AllowedTablesList();
      string queueFilter = Strings.Blank();
      string statusList;
      int index;
      switch (queueType)
      {
        case 1:
          string insertFilter = Strings.InsertQueueFilter();
          index = 4;
          queueFilter = insertFilter + index.ToString();
          order = orderClause;
          break;
        case 2:
          string updateFilter = Strings.UpdateQueueFilter();
          index = 4;
          queueFilter = updateFilter + index.ToString();
          order = orderClause;
          break;
        case 3:
          queueFilter = Strings.ParentQueueFilter() + parentQueueId.ToString();
          order = Strings.ParentQueueOrder();
          break;
      }
      foreach (ActionStatus actionStatus in statuses)
      {
        stringList.Add(((int) actionStatus).ToString());
      }
      statusList = string.Join(Strings.Separator(), stringList.ToArray());
      stringBuilder.Append(Strings.QueueSelectClause());
      stringBuilder.Append(Strings.QueueColumnsClause());
      stringBuilder.Append(Strings.QueueFromClause());
      stringBuilder.Append(Strings.StatusInClause() + statusList + Strings.CloseList());
      stringBuilder.Append(Strings.TableInClause() + tableList + Strings.ClosingText());
      stringBuilder.Append(queueFilter);
      stringBuilder.Append(order);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds the same query with one placeholder per status and per allowed table, binding them
    /// under names made from the column name and a zero-based index. For example, two statuses and
    /// three tables give two and three placeholders bound as status 0–1 and table 0–2. Types 1 and
    /// 2 bind the action argument to 4, and type 3 binds the parent queue id.
    /// </summary>
    protected ODBCManager BuildQueueCommand(int queueType, ActionStatus[] statuses, string orderClause, long parentQueueId)
    {
      StringBuilder sql = new StringBuilder();
      ODBCManager command = null;
      int statusIndex = 0;
      int tableIndex = 0;
      string order = Strings.Blank();
      List<int> tables = this.AllowedTables();
      string queueFilter = Strings.Blank();
      List<int> statusCodes = new List<int>();
      switch (queueType)
      {
        case 1:
          queueFilter = Strings.PendingFilterClause();
          order = orderClause;
          break;
        case 2:
          queueFilter = Strings.PendingUpdateFilterClause();
          order = orderClause;
          break;
        case 3:
          queueFilter = Strings.ParentQueueCommandFilter();
          order = Strings.ParentQueueOrder();
          break;
      }
      foreach (ActionStatus actionStatus in statuses)
        statusCodes.Add((int) actionStatus);
      sql.Append(Strings.QueueSelectClause());
      sql.Append(Strings.QueueCommandColumnsClause());
      sql.Append(Strings.QueueCommandFromClause());
      sql.Append(Strings.QueueCommandWhereClause());
      sql.Append(Strings.StatusInClause());
      // The lambdas share statusIndex and tableIndex, which only put a list separator before every
      // placeholder after the first.
      statusCodes.ForEach(status =>
      {
        if (statusIndex > 0)
          sql.Append(Strings.ListSeparator());
        sql.Append(Strings.Placeholder());
        statusIndex++;
      });
      sql.Append(Strings.CloseList());
      sql.Append(Strings.TableInParameterClause());
      tables.ForEach(table =>
      {
        if (tableIndex > 0)
          sql.Append(Strings.ListSeparator());
        sql.Append(Strings.Placeholder());
        tableIndex++;
      });
      sql.Append(Strings.CloseList());
      sql.Append(queueFilter);
      sql.Append(order);
      command = new ODBCManager()
      {
        CommandModel = sql.ToString(),
        TableName = Strings.QueueCommandTable()
      };
      // The counters are reset before binding, so the argument names start at index 0 in the same
      // order as the placeholders.
      statusIndex = 0;
      statusCodes.ForEach(status => command.AddArgumentsValue(Strings.StatusColumn() + (statusIndex++).ToString(), (object) status));
      tableIndex = 0;
      tables.ForEach(table => command.AddArgumentsValue(Strings.TableIdColumn() + (tableIndex++).ToString(), (object) table));
      switch (queueType)
      {
        case 1:
          command.AddArgumentsValue(Strings.ActionColumn(), (object) 4);
          break;
        case 2:
          command.AddArgumentsValue(Strings.ActionColumn(), (object) 4);
          break;
        case 3:
          command.AddArgumentsValue(Strings.QueueIdColumn(), (object) parentQueueId);
          break;
      }
      return command;
    }

    /// <summary>
    /// Maps one queue row into a PublicationRecord. Attempts is the stored count plus one, while
    /// RetryCount and PreviousRetryCount keep the stored value: stored 2 gives Attempts 3 and
    /// RetryCount 2. The remote id is read only for the partner table. LastSent and NextAttempt
    /// fall back to DateTime.MinValue when the column cannot be converted, for example DBNull.
    /// </summary>
    private PublicationRecord CreateRecord(DataRow dataRow)
    {
      PublicationRecord record = new PublicationRecord();
      record.SetTable(this.GetTransferDefinition((TransferTables) Convert.ToInt32(dataRow[Strings.TableIdColumn()])));
      if (!(dataRow[Strings.IdColumn()] is DBNull))
        record.SetRecordGuid((Guid) dataRow[Strings.IdColumn()]);
      if (Convert.ToInt32(dataRow[Strings.TableIdColumn()]) == Convert.ToInt32((object) TransferTables.QuadroSocietarioSociosOnvio) && !(dataRow[Strings.RemoteIdColumn()] is DBNull))
        record.SetRemoteId((Guid) dataRow[Strings.RemoteIdColumn()]);
      record.SetKey(dataRow[Strings.KeyColumn()].ToString());
      record.SetQueueId(Convert.ToInt64(dataRow[Strings.QueueIdColumn()]));
      record.SetAction((ActionType) (int) Convert.ToInt64(dataRow[Strings.ActionColumn()]));
      record.SetDeletePath(dataRow[Strings.DeletePathColumn()].ToString());
      record.SetCompanyCode(Convert.ToInt64(dataRow[Strings.CompanyColumn()]));
      record.SetUserCode(Convert.ToInt64(dataRow[Strings.UserColumn()]));
      record.SetAttempts(Convert.ToInt64(dataRow[Strings.AttemptsColumn()]) + 1L);
      record.SetOrder(Convert.ToInt32(dataRow[Strings.OrderColumn()]));
      record.SetStatus((ActionStatus) (int) Convert.ToInt64(dataRow[Strings.StatusColumn()]));
      record.SetSynchronized(Convert.ToBoolean(dataRow[Strings.SynchronizedColumn()]));
      record.SetRetryCount(Convert.ToInt32(dataRow[Strings.AttemptsColumn()]));
      record.SetPreviousRetryCount(Convert.ToInt32(dataRow[Strings.AttemptsColumn()]));
      try
      {
        // Convert.ToDateTime throws on DBNull, which sends a never-sent row to the MinValue
        // fallback.
        record.SetLastSent(Convert.ToDateTime(dataRow[Strings.LastSentColumn()]));
      }
      catch (Exception)
      {
        record.SetLastSent(DateTime.MinValue);
      }
      try
      {
        record.SetNextAttempt(Convert.ToDateTime(dataRow[Strings.NextAttemptColumn()]));
      }
      catch (Exception)
      {
        record.SetNextAttempt(DateTime.MinValue);
      }
      // A Delete without a delete path borrows the remote id, delete path and document id from the
      // last sent insert. They are copied into the row so that the save after this record persists
      // them.
      if (record.Action() == ActionType.Delete && string.IsNullOrEmpty(record.DeletePath()) && this.LoadLastSentReference(record))
      {
        dataRow[Strings.RemoteIdColumn()] = (object) record.RemoteId();
        dataRow[Strings.DeletePathColumn()] = (object) record.DeletePath();
        if (record.DocumentId() != Guid.Empty)
          dataRow[Strings.DocumentIdColumn()] = (object) record.DocumentId();
      }
      return record;
    }

    /// <summary>
    /// Stamps LastSent with the current time, except under a Dranenex server error, which is turned
    /// into Success and moves LastSent only as described below.
    /// </summary>
    private void UpdateSendDates(DataRow row, PublicationRecord record, ref GeneralReturns result)
    {
      if (result == GeneralReturns.DranenexParametrosErroServidor)
      {
        result = GeneralReturns.Success;
        // A row that was never sent gets a LastSent value here. Its record carries MinValue from
        // CreateRecord, so the 30-minute test below also passes and sets the same kind of value
        // again.
        if (row[Strings.LastSentColumn()] == DBNull.Value)
        {
          row[Strings.LastSentColumn()] = (object) DateTime.Now;
        }
        // Under repeated Dranenex server errors, LastSent moves only when it is empty or at least 30
        // minutes old. For example, a record last sent at 10:00 keeps that time through 10:29 and
        // moves at 10:30.
        if (record.LastSent().AddMinutes(30.0) <= DateTime.Now)
        {
          row[Strings.LastSentColumn()] = (object) DateTime.Now;
        }
      }
      else
        row[Strings.LastSentColumn()] = (object) DateTime.Now;
      // Transaction id and record guid are written back only when they are set, so an empty guid
      // never overwrites the stored values.
      if (record.TransactionId() != Guid.Empty)
        row[Strings.TransactionColumn()] = (object) record.TransactionId();
      if (record.RecordGuid() != Guid.Empty)
        row[Strings.IdColumn()] = (object) record.RecordGuid();
    }

    /// <summary>
    /// After the base setup, the current rules are handed to the client. The cast depends on the
    /// OnvioPublicationClient installed by the constructor.
    /// </summary>
    protected override void ConfigureClient()
    {
      base.ConfigureClient();
      ((OnvioPublicationClient) this.Client()).SetRules(this.CurrentRules);
    }

    /// <summary>
    /// For an unsynchronized Insert or DeleteLoadOrQueryKeys that was actually sent and whose table
    /// returns a body, the remote id is captured. When no usable remote id comes back, the attempt
    /// is counted instead and the status is left alone. Every other case gets its status from
    /// ResolveSuccessStatus, plus the document id when one is set.
    /// </summary>
    protected virtual GeneralReturns ProcessSuccess(PublicationRecord record, DataRow row, int queueType, bool sent)
    {
      GeneralReturns result;
      bool hasRemoteId = false;
      result = GeneralReturns.Success;
      if ((record.Action() == ActionType.Insert || record.Action() == ActionType.DeleteLoadOrQueryKeys) && !record.IsSynchronized() && record.Table().ReturnBody() != ReturnBodyType.None && sent)
      {
        // Outside the publication groups, a remote id counts only when it is non-empty. For return
        // bodies that carry a delete path, a missing path also counts as not returned. For
        // example, an id with an empty delete path ends up in the attempt-counting branch.
        if (record.Table().Group() != ExecutionGroup.OnvioPublication && record.Table().Group() != ExecutionGroup.OnvioMessengerPublication)
        {
          if (record.RemoteId() != Guid.Empty)
          {
            row[Strings.RemoteIdColumn()] = (object) record.RemoteId();
            hasRemoteId = true;
          }
          if (hasRemoteId && (record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePath || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndHateos))
          {
            if (!string.IsNullOrEmpty(record.DeletePath()))
              row[Strings.DeletePathColumn()] = (object) record.DeletePath();
            else
              hasRemoteId = false;
            if (record.DocumentId() != Guid.Empty)
              row[Strings.DocumentIdColumn()] = (object) record.DocumentId();
          }
        }
        else
        {
          // Publication groups always write the remote id column, even when the id is empty, and
          // go straight to the success status.
          row[Strings.RemoteIdColumn()] = (object) record.RemoteId();
          hasRemoteId = true;
        }
        if (hasRemoteId)
        {
          row[Strings.StatusColumn()] = (object) this.ResolveSuccessStatus(out result, record);
        }
        else
        {
          // Without a remote id the result stays Success and the row keeps its status, so it is
          // sent again later until the tenth attempt hands over to RetryOrFail.
          record.Log(this.QueueLabel(queueType) + Strings.RemoteIdNotReturnedText());
          row[Strings.AttemptsColumn()] = (object) record.Attempts();
          if (record.Attempts() >= 10L)
            result = this.RetryOrFail(row, record);
        }
      }
      else
      {
        row[Strings.StatusColumn()] = (object) this.ResolveSuccessStatus(out result, record);
        if (record.DocumentId() != Guid.Empty)
          row[Strings.DocumentIdColumn()] = (object) record.DocumentId();
      }
      return result;
    }

    /// <summary>
    /// The default marks the row Success with a Success result. Derived classes can override it to
    /// choose another status or result.
    /// </summary>
    protected virtual ActionStatus ResolveSuccessStatus(out GeneralReturns result, PublicationRecord record)
    {
      result = GeneralReturns.Success;
      return ActionStatus.Success;
    }

    /// <summary>
    /// Parses the id from the response body into a Guid. An unparsable value such as "abc" is
    /// logged and treated as empty. Tables whose return body carries a delete path also need a
    /// delete path from the response. On success the record and the row receive the remote id, the
    /// delete path when applicable and the synchronized flag, and the result is Success. Otherwise
    /// the result is None, or RetryOrFail's result from the tenth attempt.
    /// </summary>
    private GeneralReturns ResolveRemoteId(PublicationRecord record, DataRow row, int queueType)
    {
      GeneralReturns result;
      bool resolved = false;
      result = GeneralReturns.None;
      if (!string.IsNullOrEmpty(record.Response().Body.Id))
      {
        Guid remoteId;
        try
        {
          remoteId = new Guid(record.Response().Body.Id);
        }
        catch
        {
          record.Log(this.QueueLabel(queueType) + Strings.InvalidRemoteIdText() + record.Response().Body.Id);
          remoteId = Guid.Empty;
        }
        if (remoteId != Guid.Empty)
        {
          if (record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePath || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndHateos || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
          {
            if (!string.IsNullOrEmpty(record.Response().Body.DeletePath))
            {
              record.SetRemoteId(remoteId);
              record.SetDeletePath(record.Response().Body.DeletePath);
              row[Strings.RemoteIdColumn()] = (object) record.RemoteId();
              row[Strings.DeletePathColumn()] = (object) record.DeletePath();
              row[Strings.SynchronizedColumn()] = (object) true;
              resolved = true;
            }
          }
          else
          {
            record.SetRemoteId(remoteId);
            row[Strings.RemoteIdColumn()] = (object) record.RemoteId();
            row[Strings.SynchronizedColumn()] = (object) true;
            resolved = true;
          }
        }
      }
      if (resolved)
      {
        result = GeneralReturns.Success;
      }
      else
      {
        record.Log(this.QueueLabel(queueType) + Strings.RemoteIdMissingText());
        row[Strings.AttemptsColumn()] = (object) record.Attempts();
        if (record.Attempts() >= 10L)
          result = this.RetryOrFail(row, record);
      }
      return result;
    }

    /// <summary>
    /// For the payroll and additional company data groups, it reads the company's guid by company
    /// code and, inside one transaction, clears the remote id and delete path for that guid. A
    /// second statement then runs with the guid and company code written into its text. The
    /// transaction commits only when both statements report a count of zero or more, and rolls back
    /// otherwise or on any exception. Other groups are left untouched.
    /// </summary>
    public override bool ResetRemoteIds(QueueRecord record)
    {
      StringBuilder updateSql = new StringBuilder();
      StringBuilder selectSql = new StringBuilder();
      bool done = false;
      if (record.Table().Group() == ExecutionGroup.OnvioPayroll || record.Table().Group() == ExecutionGroup.DadosAdicionaisEmpresa)
      {
        try
        {
          selectSql.Append(Strings.CompanyIdSql());
          Guid companyId;
          ODBCManager selectCommand = new ODBCManager()
          {
            CommandModel = selectSql.ToString(),
            TableName = Strings.CompanyTable()
          };
          selectCommand.AddArgumentsValue(Strings.CompanyColumn(), (object) record.CompanyCode());
          using (DataTable dataTable = this.Connection.GetDataTable(selectCommand, false))
          {
            try
            {
              // The first column of the first row is read as the company guid. When the lookup
              // returns no row this throws, and the catch below rolls back.
              companyId = (Guid) dataTable.Rows[0][0];
              this.Connection.BeginTransaction();
              updateSql.Length = 0;
              updateSql.Append(Strings.ClearRemoteIdSql());
              ODBCManager clearCommand = new ODBCManager()
              {
                CommandModel = updateSql.ToString()
              };
              clearCommand.AddArgumentsValue(Strings.RemoteIdColumn(), (object) DBNull.Value);
              clearCommand.AddArgumentsValue(Strings.DeletePathColumn(), (object) DBNull.Value);
              clearCommand.AddArgumentsValue(Strings.IdColumn(), (object) companyId);
              if (this.Connection.ExecuteCommand(clearCommand, true) >= 0)
              {
                updateSql.Length = 0;
                updateSql.Append(Strings.ClearCompanyReferenceSql() + companyId.ToString() + Strings.CompanyCodeClause() + record.CompanyCode().ToString() + Strings.ClosingText());
                ODBCManager referenceCommand = new ODBCManager()
                {
                  CommandModel = updateSql.ToString()
                };
                if (this.Connection.ExecuteCommand(referenceCommand, true) >= 0)
                  this.Connection.CommitTransaction();
                else
                  this.Connection.RollbackTransaction();
              }
              else
              {
                this.Connection.RollbackTransaction();
              }
            }
            catch (Exception)
            {
              this.Connection.RollbackTransaction();
            }
          }
        }
        catch
        {
          done = false;
        }
        done = true;
      }
      else
      {
        done = true;
      }
      return done;
    }

    /// <summary>
    /// Runs only for payroll definitions. The sender's query builder produces the select and its
    /// predicate arguments, and the first row gives the company code (from the main or the
    /// alternate company column) and the employee code. Employees use their own id as the reference
    /// id, and other tables use the contributor id. When both codes are found, the reference is
    /// cleared and, for non-employee tables, a queue row is inserted. Every failure is added to the
    /// definition's errors.
    /// </summary>
    protected override void SyncPayrollReference(QueueRecord record, TransferDefinition definition)
    {
      if (definition.Group() == ExecutionGroup.OnvioPayroll)
      {
        ODBCManager command = null;
        string selectSql;
        long companyCode = 0L;
        long employeeCode = 0L;
        Guid referenceId;
        List<PredicateValue> predicates = new List<PredicateValue>();
        selectSql = this.Sender().QueryBuilder.BuildSelect(out predicates, false);
        command = new ODBCManager()
        {
          CommandModel = selectSql,
          TableName = Strings.PayrollReferenceTable()
        };
        predicates.ForEach(predicate => command.AddArgumentsValue(predicate.Predicate, (object) predicate.Value));
        using (DataTable dataTable = this.Connection.GetDataTable(command, false))
        {
          try
          {
            if (dataTable.Columns.Contains(Strings.CompanyColumn()) && !(dataTable.Rows[0][Strings.CompanyColumn()] is DBNull))
              companyCode = int.Parse(dataTable.Rows[0][Strings.CompanyColumn()].ToString());
            else if (dataTable.Columns.Contains(Strings.AlternateCompanyColumn()) && !(dataTable.Rows[0][Strings.AlternateCompanyColumn()] is DBNull))
              companyCode = int.Parse(dataTable.Rows[0][Strings.AlternateCompanyColumn()].ToString());
            else
              definition.AddError(Strings.CompanyNotFoundText() + record.QueueId().ToString());
            // With no company code found, only the error added above is recorded, and no SQL runs.
            if (companyCode > 0L)
            {
              employeeCode = int.Parse(dataTable.Rows[0][Strings.EmployeeColumn()].ToString());
              if (record.Table().TableId() == TransferTables.EmpregadosOnvio)
                referenceId = (Guid) dataTable.Rows[0][Strings.IdColumn()];
              else
                referenceId = (Guid) dataTable.Rows[0][Strings.ContributorIdColumn()];
              if (employeeCode > 0L && referenceId != Guid.Empty)
              {
                StringBuilder sql = new StringBuilder();
                // The key joins company and employee codes between the prefix, separator and
                // suffix texts. For example, company 12 and employee 345 give prefix + "12" +
                // separator + "345" + suffix.
                string referenceKey = Strings.ReferenceKeyPrefix() + companyCode.ToString() + Strings.ReferenceKeySeparator() + employeeCode.ToString() + Strings.ReferenceKeySuffix();
                sql.Append(Strings.ClearPayrollReferenceSql() + referenceId.ToString() + Strings.ClearPayrollReferenceWhere());
                if (record.Table().TableId() != TransferTables.EmpregadosOnvio)
                {
                  sql.Append(Strings.ContributorQueueInsertSql());
                  // The insert is built as literal text from the key, the literal 93, the company
                  // code and the user code.
                  sql.Append(Strings.ContributorQueueValuesSql() + referenceKey + Strings.ContributorQueueTableText() + 93.ToString() + Strings.ContributorQueueCompanyText() + companyCode.ToString() + Strings.ContributorQueueUserText() + record.UserCode().ToString() + Strings.ContributorQueueClosing());
                }
                command = new ODBCManager()
                {
                  CommandModel = sql.ToString(),
                  TableName = Strings.QueueInsertTable()
                };
                // The combined statements run through GetDataTable, and the returned table is not
                // used.
                this.Connection.GetDataTable(command, false);
              }
              else
              {
                definition.AddError(Strings.EmployeeReferenceNotFoundText() + record.QueueId().ToString());
              }
            }
          }
          catch (Exception ex)
          {
            definition.AddError(Strings.PayrollReferenceErrorText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
          }
        }
      }
    }

    /// <summary>
    /// Clears the remote id of the record's row in its source table, looked up by the record's
    /// guid. Tables whose return body has a delete path also get the delete path cleared. Any
    /// exception is recorded on the definition instead of being thrown.
    /// </summary>
    private void ClearLocalReference(PublicationRecord record, TransferDefinition definition)
    {
      StringBuilder sql = new StringBuilder();
      try
      {
        sql.Append(Strings.UpdateSqlPrefix() + record.Table().TableName() + Strings.ClearRemoteIdSetClause());
        if (record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePath || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndHateos || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
        {
          sql.Append(Strings.ClearDeletePathSetClause());
        }
        sql.Append(Strings.ByIdWhereClause());
        ODBCManager command = new ODBCManager()
        {
          CommandModel = sql.ToString(),
          TableName = record.Table().TableName()
        };
        command.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
        this.Connection.GetDataTable(command, false);
      }
      catch (Exception ex)
      {
        definition.AddError(Strings.ClearReferenceErrorText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
      }
    }

    /// <summary>
    /// Writes the record's remote id, and the delete path for tables whose return body has one,
    /// into the source table row matching the record's guid. Values are placed in the SQL text, and
    /// single quotes in the delete path are doubled: a path a'b is written as a''b. Any exception
    /// is recorded on the definition.
    /// </summary>
    private void UpdateLocalReference(PublicationRecord record, TransferDefinition definition)
    {
      StringBuilder sql = new StringBuilder();
      try
      {
        sql.Append(Strings.UpdateSqlPrefix() + record.Table().TableName() + Strings.SetRemoteIdClause() + record.RemoteId().ToString() + Strings.QuoteText());
        if (record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePath || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndHateos || record.Table().ReturnBody() == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
        {
          sql.Append(Strings.SetDeletePathClause() + (record.DeletePath() ?? string.Empty).Replace("'", "''") + Strings.QuoteText());
        }
        sql.Append(Strings.WhereIdEqualsClause() + record.RecordGuid().ToString() + Strings.QuoteText());
        ODBCManager command = new ODBCManager()
        {
          CommandModel = sql.ToString(),
          TableName = record.Table().TableName()
        };
        command.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
        this.Connection.GetDataTable(command, false);
      }
      catch (Exception ex)
      {
        definition.AddError(Strings.UpdateReferenceErrorText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
      }
    }

    /// <summary>
    /// The copy takes over table, action, key, company, priority, operation and user, but not
    /// status, attempts or remote ids. Adding it to the same DataTable makes the next UpdateDataSet
    /// insert it. The caller aborts the pass right after this, so the loop does not move on through
    /// the grown row collection.
    /// </summary>
    private void DuplicateQueueRow(PublicationRecord record, DataTable table, DataRow row)
    {
      DataRow newRow = table.NewRow();
      newRow[Strings.TableIdColumn()] = row[Strings.TableIdColumn()];
      newRow[Strings.ActionColumn()] = row[Strings.ActionColumn()];
      newRow[Strings.KeyColumn()] = row[Strings.KeyColumn()];
      newRow[Strings.CompanyColumn()] = row[Strings.CompanyColumn()];
      newRow[Strings.PriorityColumn()] = row[Strings.PriorityColumn()];
      newRow[Strings.OperationColumn()] = row[Strings.OperationColumn()];
      newRow[Strings.UserColumn()] = row[Strings.UserColumn()];
      table.Rows.Add(newRow);
      // The original row is turned into action 2 and set back to Pending for the next pass.
      row[Strings.ActionColumn()] = (object) 2;
      row[Strings.StatusColumn()] = (object) ActionStatus.Pending;
    }

    /// <summary>
    /// Joins the dependency column names and drops the last character of the joined text. The
    /// builder turns that into a query whose first row holds one guid per dependency, in the same
    /// order. Each guid is queued through EnqueueDependency, stopping at the first failure. It
    /// returns false with no rows, on a failure, or on any exception, which also records the error
    /// on the record and its table.
    /// </summary>
    private bool EnqueueDependencies(PublicationRecord record)
    {
      int index;
      StringBuilder columns = new StringBuilder();
      bool queued;
      DataRow dependencyRow;
      Guid dependencyId;
      DependencyQueryBuilder builder = new DependencyQueryBuilder();
      builder.SetConnection(this.Connection);
      builder.Record = record;
      queued = false;
      try
      {
        ODBCManager command;
        foreach (Dependency dependency in record.Dependencies())
        {
          columns.Append(dependency.Column() + Strings.Separator());
        }
        // With no dependencies the length would become -1 and throw, and the catch below turns
        // that into false.
        columns.Length = columns.Length - 1;
        builder.Build(columns.ToString(), out command);
        using (DataTable dataTable = this.Connection.GetDataTable(command, false))
        {
          if (dataTable.Rows.Count > 0)
          {
            queued = true;
            dependencyRow = dataTable.Rows[0];
            index = 0;
            foreach (Dependency dependency in record.Dependencies())
            {
              // Column index i of the dependency row is matched with the i-th dependency of the
              // record, so the select column order must follow record.Dependencies().
              dependencyId = (Guid) dependencyRow[index];
              if (!this.EnqueueDependency(dependency.TableId(), dependencyId, record))
              {
                queued = false;
                break;
              }
              index++;
            }
          }
        }
      }
      catch (Exception ex)
      {
        record.SetErrorMessage(Strings.DependencyErrorText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
        record.Table().AddError(record.ErrorMessage());
        queued = false;
      }
      return queued;
    }

    /// <summary>
    /// Queues one dependency with a key made from the prefix, the guid without hyphens and the
    /// suffix, binding action 1, priority 0 and operation 2 with the record's company and user. For
    /// the publication groups, a check statement built from the guid and the literal list 0 and -1
    /// comes first, followed by a different insert ending. Returns false and records the error when
    /// the statement throws.
    /// </summary>
    private bool EnqueueDependency(int tableId, Guid dependencyId, PublicationRecord record)
    {
      string key;
      StringBuilder sql = new StringBuilder();
      string checkSql;
      string insertEnd;
      bool queued;
      try
      {
        key = Strings.DependencyKeyPrefix() + dependencyId.ToString().Replace(Strings.Hyphen(), Strings.Blank()) + Strings.DependencyKeySuffix();
        if (record.Table().Group() == ExecutionGroup.OnvioPublication || record.Table().Group() == ExecutionGroup.OnvioMessengerPublication)
        {
          checkSql = Strings.DependencyPublicationCheckSql() + dependencyId.ToString().Replace(Strings.Hyphen(), Strings.Blank()) + Strings.DependencyPublicationStatusClause() + 0.ToString() + Strings.ListSeparator() + (-1).ToString() + Strings.DependencyPublicationCheckEnd();
          insertEnd = Strings.DependencyPublicationInsertEnd();
        }
        else
        {
          checkSql = Strings.Blank();
          insertEnd = Strings.DependencyInsertEnd();
        }
        sql.Append(checkSql);
        sql.Append(Strings.DependencyInsertSql());
        sql.Append(Strings.DependencyValuesSql());
        sql.Append(insertEnd);
        ODBCManager command = new ODBCManager()
        {
          CommandModel = sql.ToString(),
          TableName = Strings.QueueInsertTable()
        };
        command.AddArgumentsValue(Strings.IdColumn(), (object) dependencyId);
        command.AddArgumentsValue(Strings.KeyColumn(), (object) key);
        command.AddArgumentsValue(Strings.TableIdColumn(), (object) tableId);
        command.AddArgumentsValue(Strings.ActionColumn(), (object) 1);
        command.AddArgumentsValue(Strings.CompanyColumn(), (object) record.CompanyCode());
        command.AddArgumentsValue(Strings.PriorityColumn(), (object) 0);
        command.AddArgumentsValue(Strings.UserColumn(), (object) record.UserCode());
        command.AddArgumentsValue(Strings.OperationColumn(), (object) 2);
        this.Connection.GetDataTable(command, false);
        queued = true;
      }
      catch (Exception ex)
      {
        record.SetErrorMessage(Strings.DependencyInsertErrorText() + tableId.ToString() + Strings.DependencyInsertQueueText() + record.QueueId().ToString() + Strings.ExceptionSeparator() + ex.Message);
        record.Table().AddError(record.ErrorMessage());
        queued = false;
      }
      return queued;
    }

    /// <summary>
    /// Virtual wrappers over ServiceControl, so derived classes can replace the stop check and
    /// reason that Prepare reads.
    /// </summary>
    protected virtual bool IsStopRequested()
    {
      return ServiceControl.StopRequested();
    }

    protected virtual string StopReason()
    {
      return ServiceControl.StopReason();
    }

    /// <summary>
    /// After the base Finish, it releases the current queue settings. Any exception from fetching
    /// or releasing them is swallowed, so Finish never fails at this step.
    /// </summary>
    protected override void Finish(GeneralReturns result)
    {
      base.Finish(result);
      try
      {
        this.CurrentQueueSettings().Release();
      }
      catch
      {
      }
    }

    /// <summary>
    /// A new repository is created on each call to fetch the current settings.
    /// </summary>
    protected virtual QueueSettings CurrentQueueSettings()
    {
      return new QueueSettingsRepository().Current();
    }

    /// <summary>
    /// True only for the partner table when the partner settings are enabled. The non-short-circuit
    /// &amp; means the settings are read from the connection for every table.
    /// </summary>
    private bool HandlesPartnerTable(PublicationRecord record)
    {
      bool isPartnerTable = record.Table().TableId().Equals((object) TransferTables.QuadroSocietarioSociosOnvio);
      PartnerSettings settings = new PartnerSettings(this.Connection);
      bool enabled = settings.IsEnabled();
      return isPartnerTable & enabled;
    }

    /// <summary>
    /// Inserts a fresh Pending queue row with the record's table, action, company, user, guid and
    /// the table's priority, and operation 0. An empty key, empty remote id or empty delete path is
    /// bound as DBNull. The nested payroll delete pass uses it after closing the original row with
    /// status SQLCommand.
    /// </summary>
    private void ReinsertAsPending(PublicationRecord record)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(Strings.ReinsertQueueSql());
      stringBuilder.Append(Strings.ReinsertQueueValuesSql());
      ODBCManager odbcManager = new ODBCManager()
      {
        CommandModel = stringBuilder.ToString(),
        TableName = Strings.QueueInsertTable()
      };
      odbcManager.AddArgumentsValue(Strings.TableIdColumn(), (object) record.Table().TableId());
      odbcManager.AddArgumentsValue(Strings.ActionColumn(), (object) record.Action());
      odbcManager.AddArgumentsValue(Strings.StatusColumn(), (object) ActionStatus.Pending);
      odbcManager.AddArgumentsValue(Strings.CompanyColumn(), (object) record.CompanyCode());
      odbcManager.AddArgumentsValue(Strings.PriorityColumn(), (object) record.Table().Priority());
      odbcManager.AddArgumentsValue(Strings.OperationColumn(), (object) 0);
      odbcManager.AddArgumentsValue(Strings.UserColumn(), (object) record.UserCode());
      odbcManager.AddArgumentsValue(Strings.IdColumn(), (object) record.RecordGuid());
      if (string.IsNullOrEmpty(record.Key()))
        odbcManager.AddArgumentsValue(Strings.KeyColumn(), (object) DBNull.Value);
      else
        odbcManager.AddArgumentsValue(Strings.KeyColumn(), (object) record.Key());
      if (record.RemoteId() == Guid.Empty)
        odbcManager.AddArgumentsValue(Strings.RemoteIdColumn(), (object) DBNull.Value);
      else
        odbcManager.AddArgumentsValue(Strings.RemoteIdColumn(), (object) record.RemoteId());
      if (string.IsNullOrEmpty(record.DeletePath()))
        odbcManager.AddArgumentsValue(Strings.DeletePathColumn(), (object) DBNull.Value);
      else
        odbcManager.AddArgumentsValue(Strings.DeletePathColumn(), (object) record.DeletePath());
      this.Connection.ExecuteCommand(odbcManager, false);
    }
  }
}
