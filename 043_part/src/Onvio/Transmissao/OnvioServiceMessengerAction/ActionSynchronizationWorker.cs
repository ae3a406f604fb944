/*
 * Runs a worker-thread loop that holds an execution lock over its own Sybase connection, runs a
 * handshake command and forwards pending action rows to the native ExportAction library. DoWork
 * registers the thread, connects, takes the lock and loops; each cycle ends in OnActionChange,
 * which tries the lock again and then waits up to three hours or until the shared
 * CancellationTokenSource fires. Disconnect clears keepRunning and closes the connection, so the
 * loop ends once the current cycle finishes. The first cycle only runs the handshake, because
 * SynchronizePendingActions skips its first call.
 */
using atendimento.Transmissao.OnvioMessenger.DAO;
using ConexoesDBODBC.Sybase;
using System;
using System.Threading;
using atendimento;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    public class ActionSynchronizationWorker
    {
        /// <summary>
        /// Created in the constructor and shared by actionDBDAO, actionHandlerDAO, the execution
        /// lock, the handshake and the pending-rows query.
        /// </summary>
        private MultiConexaoSybase connection = null;
        private ActionDBDAO actionDBDAO = null;
        private ActionHandlerDAO actionHandlerDAO = null;
        private bool isRunning = false;
        /// <summary>
        /// Set to true by DoWork so that the first SynchronizePendingActions call returns without
        /// doing anything.
        /// </summary>
        private bool isFirstAction = false;
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Loop condition for DoWork, cleared by Disconnect or when cancellation is signalled
        /// during the wait.
        /// </summary>
        private bool keepRunning = true;

        public ActionSynchronizationWorker(CancellationTokenSource cts)
        {
            connection = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
            actionDBDAO = new ActionDBDAO();
            // actionDBDAO receives the connection before it is opened; DoWork uses it to log
            // errors from each cycle.
            actionDBDAO.SetGenericConnection(connection);
            cancellationTokenSource = cts;
        }

        private ActiveExecutionLock ExecutionLock { get; set; }

        public bool IsRunning
        {
            get => isRunning;
            set => isRunning = value;
        }

        private void OnActionChange()
        {
            // If the lock cannot be acquired again, Disconnect clears keepRunning, which ends the
            // loop, and the return skips the three-hour wait.
            if (!ExecutionLock.TryAcquire())
            {
                Disconnect();
                return;
            }
            TimeSpan maximumTimeout = TimeSpan.FromHours(3);
            // WaitOne returns true when cancellation fires, so keepRunning becomes false. On
            // timeout, keepRunning is kept for another cycle unless Disconnect cleared it.
            keepRunning = !cancellationTokenSource.Token.WaitHandle.WaitOne(maximumTimeout) && keepRunning;
        }

        /// <summary>
        /// Opens the connection with the values passed below and the configured schema, copies the
        /// data-center flag and builds the handler DAO. Any exception yields false, and DoWork then
        /// skips the loop.
        /// </summary>
        private bool SetConnectionAndHandle()
        {
            try
            {
                connection.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), atendimento.Properties.Settings.Default.SchemaDb);
                connection.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                actionHandlerDAO = new ActionHandlerDAO();
                actionHandlerDAO.SetGenericConnection(connection);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// keepRunning is cleared before Desconectar is called, so the loop stops even if closing
        /// the connection throws. That exception is swallowed.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                keepRunning = false;
                connection.Desconectar();
            }
            catch
            {
            }
        }

        /// <summary>
        /// state must be a 꽷.ThreadNameRegistry. If the cast fails, the exception leaves the
        /// method, and the finally block still resets IsRunning.
        /// </summary>
        public void DoWork(object state)
        {
            try
            {
                int executionOrder = 꽷.ThreadNameRegistry.GetCurrentThreadId();
                var queue = ((꽷.ThreadNameRegistry)state);
                queue.TryRegister(executionOrder, System.Threading.Thread.CurrentThread.Name);

                keepRunning = true;
                IsRunning = true;
                isFirstAction = true;
                // Clears any earlier stop request before the loop starts.
                ServiceStatus.SetStopRequested(false);

                if (SetConnectionAndHandle())
                {
                    ExecutionLock = new ActiveExecutionLock(connection);
                    // When the lock is held elsewhere, Disconnect sets keepRunning to false, so
                    // the while loop body never runs.
                    if (!ExecutionLock.TryAcquire())
                    {
                        Disconnect();
                    }

                    while (keepRunning)
                    {
                        try
                        {
                            STIExecuteHandshake();
                            SynchronizePendingActions();
                        }
                        catch (Exception ex)
                        {
                            // A failure in the handshake or the sync is logged, and the loop still
                            // moves on to OnActionChange instead of ending.
                            actionDBDAO.SetLogDB(FieldsDAO.LOG_ACTION_SERVICE_ERROR + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                        }
                        OnActionChange();
                    }
                }
            }
            finally
            {
                // Runs on every exit, including connection failure and exceptions.
                IsRunning = false;
            }
        }

        /// <summary>
        /// Sends the connection name and a zero for the sync column to the handshake command. Any
        /// failure is rethrown as a plain Exception with the handshake prefix, which DoWork logs.
        /// </summary>
        private void STIExecuteHandshake()
        {
            try
            {
                System.Text.StringBuilder commandModel = new System.Text.StringBuilder();
                commandModel.Append(SQLCommands.STI_EXECUTE_HANDSHAKE);
                ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = commandModel.ToString()
                };
                odbm.AddArgumentsValue(FieldsDAO.COLUMN_APP_INSTANCE, global::꽀.FonteDadosServico.NomeConexao());
                odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_SYNC_SUGAR_CRM, (short)0);
                connection.ExecuteCommand(odbm);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(FieldsDAO.LOG_HANDSHAKE_ERROR + ex.Message);
            }
        }

        /// <summary>
        /// Apart from the first call, this waits for the native channel and then hands each pending
        /// row to the native library.
        /// </summary>
        private void SynchronizePendingActions()
        {
            if (isFirstAction)
            {
                isFirstAction = false;
                return;
            }
            // Polls once per second until the native status is 1. Disconnect or cancellation in
            // another thread stops the wait by clearing keepRunning.
            while (keepRunning && ExportAction.GetComunicationStatus() != 1)
            {
                Thread.Sleep(1000);
            }

            // Stops here if the wait ended because of a stop and not because the channel became
            // available.
            if (!keepRunning)
                return;
            string commandModel = SQLCommands.TB_ACTION_SELECT_PENDING_SYNC;
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = commandModel,
                TableName = FieldsDAO.TB_ACTION_TABLE_NAME
            };
            using (System.Data.DataTable dt = connection.GetDataTable(odbm))
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    // Only the first column of each pending row is passed to the native call, and
                    // its bool result is ignored.
                    ExportAction.SynchronizePendingActionsWithDW(item[0].ToString());
                }
            }
        }
    }
}
