/*
 * Runs queued chatbot actions as external processes, in one of two modes picked by
 * AgentSettings.IsLocalMode(). In local mode the queue is read from PostgreSQL, each action row is
 * logged and deleted once started, and started processes are held in _runningProcesses so they can
 * be counted and timed out. In the other mode action rows are read and updated over ODBC, and the
 * agent's id and the process id are written back into the row, so timeouts and recovery work from
 * the database alone. OnStart must run first to create the process list; OnFirstConnection
 * registers the agent and resets orphaned rows; then each RunCycle handles timeouts before it
 * dispatches. A single lock row serializes dispatch between agents in both modes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using AgenteExecucaoAssistente.ModelDto;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using EFIntegration.PGSQL;
using Newtonsoft.Json;
using Npgsql;
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Enums;

namespace 싲
{
    public class 싣 : DatabaseAgentBase
    {
        internal const string ServerRegistryKey = @"Software\Northwind Systems\NorthwindServer";
        /// <summary>
        /// Created in OnStart. Entries are added by StartLocalAction and dropped when they time
        /// out, when they exit (GetFreeLocalSlots) or while a forced Stop waits.
        /// </summary>
        private System.Collections.Generic.List<TrackedProcess> _runningProcesses;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first cycle always runs the daily check.
        /// </summary>
        private System.DateTime _lastDailyCheck;

        public 싣(string o)
          : base(o)
        {
        }

        protected override void RunCycle()
        {
            // The daily check runs before the mode branch, so it happens in both modes.
            this.RunDailyCheck();
            if (AgentSettings.IsLocalMode())
            {
                // In local mode, removing timed-out entries first lets GetFreeLocalSlots count
                // their slots as free in this same cycle.
                this.KillTimedOutProcesses();
                this.DispatchLocalActions();
            }
            else
            {
                this.ResetTimedOutActions();
                this.DispatchPendingActions();
            }
        }

        /// <summary>
        /// Runs at most once per calendar day. Storing DateTime.Today (midnight) means later cycles
        /// skip until the date changes.
        /// </summary>
        private void RunDailyCheck()
        {
            if (!(this._lastDailyCheck < DateTime.Today))
                return;
            슑.싲(AgentSettings.슬());
            Logger.Write(a.i.슬쌀(), a.i.슬싊());
            this._lastDailyCheck = DateTime.Today;
        }

        /// <summary>
        /// Collects expired ids during the loop and removes them only afterwards, because removing
        /// from a List inside its own foreach throws InvalidOperationException.
        /// </summary>
        private void KillTimedOutProcesses()
        {
            try
            {
                if (this._runningProcesses.Count <= 0)
                    return;
                List<Guid> expired = new List<Guid>();
                foreach (TrackedProcess q in this._runningProcesses)
                {
                    DateTime now1 = DateTime.Now;
                    // Turning the time into a string and parsing it back drops the fractional
                    // seconds, so 10:15:30.750 becomes 10:15:30. The same step is repeated
                    // wherever this file compares against now.
                    now1 = DateTime.Parse(now1.ToString());
                    TimeSpan timeSpan = now1.Subtract(q.GetProcessingStartDate());
                    // The timeout is in minutes and must be strictly exceeded. For a start at
                    // 10:00:00 and a timeout of 30, 10:30:00 does not kill, but 10:30:01 (30.02
                    // minutes) does.
                    if (timeSpan.TotalMinutes > q.GetExecutionTimeout())
                    {
                        this.KillProcessTree(new int?(q.GetProcess().Id));
                        expired.Add(q.GetActionId());
                    }
                }
                // Matches by action id, so every entry sharing an expired id is removed, not just
                // the one that was killed.
                this._runningProcesses.RemoveAll(f => expired.Contains(f.GetActionId()));
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싁(), a.i.슬슢(), ex);
            }
        }

        /// <summary>
        /// Finds this agent's rows through a filter built from the states 0, 1 and 2 and the agent
        /// id. Each row past its timeout has its process tree killed, is updated through an ODBC
        /// command, and gets an error record. If the agent is not registered, agent.Id throws and
        /// the whole pass is only logged.
        /// </summary>
        private void ResetTimedOutActions()
        {
            try
            {
                ChatbotExecutionAgent agent = this.FindExecutionAgent(GetDatabase());
                var actionsModel = GetDatabase().GetChatbotActions();
                string str = a.i.슬슏();
                object[] objArray = new object[4]
                {
                    (short) 0,
                    (short) 1,
                    (short) 2,
                    agent.Id
                };
                string filter = string.Format(str, objArray);
                foreach (ChatbotActions q in DatabaseIntegration.QueryExtensions.Get<ChatbotActions>(actionsModel, filter))
                {
                    DateTime now1 = DateTime.Now;
                    now1 = DateTime.Parse(now1.ToString());
                    TimeSpan timeSpan = now1.Subtract(q.ProcessingStartDate);
                    if (timeSpan.TotalMinutes > q.ExecutionTimeout)
                    {
                        // PidContabil can be null. KillProcessTree then reaches its finally block,
                        // where .Value throws and is logged, so the loop goes on.
                        this.KillProcessTree(q.PidContabil);
                        // These assignments change only the object in memory. The row itself
                        // changes through the ODBC command below.
                        q.State = OnvioMessengerProcessingSituation.Error;
                        q.ChatbotExecutionAgentId = new int?();
                        q.PidContabil = new int?();
                        q.DependsCompany = ChatbotYesNo.Yes;
                        ODBCManager odbcManager = new ODBCManager();
                        odbcManager.CommandModel = a.i.슬싐();
                        odbcManager.AddArgumentsValue(a.i.슬싞(), -2);
                        odbcManager.AddArgumentsValue(a.i.슬슫(), DBNull.Value);
                        odbcManager.AddArgumentsValue(a.i.슬싢(), DBNull.Value);
                        odbcManager.AddArgumentsValue(a.i.슬싆(), 1);
                        odbcManager.AddArgumentsValue(a.i.슬싹(), q.Id);
                        ((ConexaoDBODBC)GetDatabase().Connection).ExecuteCommand(odbcManager, false);
                        // The error record takes the action's own Id, which ties it to the action
                        // row.
                        GetDatabase().GetChatbotErrors().InsertOrUpdate(new ChatbotError()
                        {
                            Id = q.Id,
                            ErrorDateTime = DateTime.Now,
                            MessageReason = a.i.슬싒()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싣(), a.i.슬싋(), ex);
            }
        }

        /// <summary>
        /// Runs a WMI query built from the pid, reads an integer from each result and recurses on
        /// it. Because the recursion happens before the finally block, processes found this way are
        /// handled before the one passed in. The failures are logged, not thrown.
        /// </summary>
        private void KillProcessTree(int? _pidContabil)
        {
            try
            {
                Logger.Debug(a.i.슬쌃(), string.Format(a.i.슬슷(), _pidContabil));
                foreach (ManagementBaseObject result in new ManagementObjectSearcher(a.i.슬쌂() + (object)_pidContabil).Get())
                    this.KillProcessTree(new int?(Convert.ToInt32(result[a.i.슬슲()])));
            }
            catch (ArgumentException ex)
            {
                Logger.Write(a.i.슬시(), string.Format(a.i.슬싴(), _pidContabil), ex);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬슟(), string.Format(a.i.슬싈(), _pidContabil), ex);
            }
            finally
            {
                try
                {
                    Process processById = Process.GetProcessById(_pidContabil.Value);
                    // A process is killed only when its lowercased name equals a fixed string.
                    // Other processes are left running, but the recursion above has already
                    // visited their results.
                    if (processById.ProcessName.ToLower().Equals(a.i.슬슮()))
                        processById.Kill();
                }
                catch (Exception ex)
                {
                    Logger.Write(a.i.슬슖(), string.Format(a.i.슬싚(), _pidContabil), ex);
                }
            }
        }

        /// <summary>
        /// Steps are: bail out if HasBlockingSession finds rows, compute free slots, take the lock
        /// row, start up to that many state-0 rows, then release the lock. HasBlockingSession
        /// rethrows its errors, so a failed check ends here in the catch and nothing is dispatched
        /// this cycle.
        /// </summary>
        private void DispatchPendingActions()
        {
            try
            {
                if (this.HasBlockingSession(GetDatabase()))
                    return;
                int freeSlots = this.GetFreeSlots();
                Logger.Debug(a.i.슬싮(), string.Format(a.i.슬싨(), freeSlots));
                if (freeSlots <= 0)
                    return;
                // Returns after its loop ends whether or not the lock row was inserted, and
                // dispatch continues either way.
                this.WaitForRequestControl();
                var actionsModel = GetDatabase().GetChatbotActions();
                string str = a.i.슬슽();
                object[] objArray = new object[1]
                {
                    (object) (short) 0
                };
                string filter = string.Format(str, objArray);
                // Take caps the batch at the free slot count. With a maximum of 4 and 1 running,
                // at most 3 pending rows are started.
                List<ChatbotActions> list1 = DatabaseIntegration.QueryExtensions.Get<ChatbotActions>(actionsModel, filter).Take<ChatbotActions>(freeSlots).ToList<ChatbotActions>();
                Logger.Debug(a.i.슬싍(), string.Format(a.i.슬슒(), list1.Count));
                ChatbotExecutionAgent agent = this.FindExecutionAgent(GetDatabase());
                foreach (ChatbotActions list2 in list1)
                {
                    Logger.Debug(a.i.슬슶(), a.i.슬슰());
                    this.StartAction(list2, agent);
                    // The stop check comes after each start, so at least one action is started
                    // once the loop is entered.
                    if (this.IsStopRequested())
                        break;
                }
                // Not in a finally block. A lock row left behind by an exception is cleared by a
                // later waiter once it is more than three minutes old.
                this.ReleaseRequestControl();
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싾(), a.i.슬싃(), ex);
            }
        }

        /// <summary>
        /// The local counterpart of DispatchPendingActions. It counts free slots from the in-memory
        /// list, takes the PostgreSQL lock row, queries pending actions with the configured value
        /// and freeSlots as parameters, then prepares a DSN and starts each one.
        /// </summary>
        private void DispatchLocalActions()
        {
            try
            {
                int freeSlots = this.GetFreeLocalSlots();
                Logger.Debug(a.i.슬싌(), string.Format(a.i.슬싔(), freeSlots));
                if (freeSlots <= 0)
                    return;
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                {
                    // The lock wait opens its own context. contextChatBot here is used only for
                    // the SqlQuery.
                    this.WaitForChatBotRequestControl();
                    List<ChatbotActionsDtoDW> list = contextChatBot.Database.SqlQuery<ChatbotActionsDtoDW>(a.i.슬싅(), new object[2]
                    {
                        (object) new NpgsqlParameter(a.i.슬슻(), (object) AgentSettings.쌅()),
                        (object) new NpgsqlParameter(a.i.슬싩(), (object) freeSlots)
                    }).ToList<ChatbotActionsDtoDW>();
                    Logger.Debug(a.i.슬쌄(), string.Format(a.i.슬싇(), list.Count));
                    foreach (ChatbotActionsDtoDW dtoDw in list)
                    {
                        // The DSN is created before CheckConnection so that the probe has one to
                        // use. CheckConnection rebuilds the DSN if the probe fails.
                        this.CreateDsnFromDirectory(dtoDw.Connection.ToString());
                        this.CheckConnection(dtoDw.Connection.ToString());
                        Logger.Debug(a.i.슬습(), a.i.슬십());
                        this.StartLocalAction(dtoDw);
                        if (this.IsStopRequested())
                            break;
                    }
                    this.ReleaseChatBotRequestControl();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬슍(), a.i.슬쌊(), ex);
            }
        }

        /// <summary>
        /// Probes by connecting and then disconnecting straight away. SetDatabase replaces the
        /// database object that GetDatabase returns everywhere else in this class. On failure the
        /// DSN named by connection is removed and built again from the directory.
        /// </summary>
        private void CheckConnection(string connection)
        {
            try
            {
                Logger.Write(a.i.슬싿(), a.i.슬슾() + connection);
                SetDatabase(new EmployeeChatbotDb(this.GetType().ToString(), AgentSettings.Login));
                GetDatabase().ConnectDatabase();
                GetDatabase().DisconnectDatabase();
                Logger.Write(a.i.슬싯(), a.i.슬싪() + connection + a.i.슬싖());
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싥(), a.i.슬쌇(), ex);
                Logger.Write(a.i.슬싛(), a.i.슬싎() + connection);
                DSNHelper.Remove(connection, true);
                this.CreateDsnFromDirectory(connection);
            }
        }

        /// <summary>
        /// Looks up the group, reads one multi-valued property and splits each value on commas. For
        /// "ab=cdefg=x", Substring(3, 4) gives "cdef"; if that equals the fixed string, "x" (the
        /// text after the last '=') is returned. A piece shorter than 7 characters makes Substring
        /// throw, which is caught and gives string.Empty.
        /// </summary>
        private string FindRelatedGroupName(PrincipalContext _principalContext, string _groupName)
        {
            try
            {
                string empty = string.Empty;
                GroupPrincipal byIdentity = GroupPrincipal.FindByIdentity(_principalContext, _groupName);
                if (byIdentity != null)
                {
                    if (byIdentity.GetUnderlyingObject() is DirectoryEntry underlyingObject && underlyingObject.Properties.Contains(a.i.슬싀()))
                    {
                        foreach (object obj in underlyingObject.Properties[a.i.슬싀()])
                        {
                            foreach (string str in obj.ToString().Split(','))
                            {
                                if (str.Substring(3, 4) == a.i.슬슋())
                                    return ((IEnumerable<string>)str.Split('=')).Last<string>();
                            }
                        }
                    }
                }
                // Returns string.Empty, never null, when nothing matched.
                return empty;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싄(), a.i.슬싸(), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Finds the property whose trimmed name matches a fixed name, joins its values with a
        /// separator, and returns one fixed string if the result contains a marker. Every other
        /// path, including errors, returns the default fixed string.
        /// </summary>
        private string GetGroupOption(PrincipalContext _principalContext, string _groupName)
        {
            try
            {
                if (GroupPrincipal.FindByIdentity(_principalContext, _groupName) is GroupPrincipal byIdentity)
                {
                    if (byIdentity.GetUnderlyingObject() is DirectoryEntry underlyingObject)
                    {
                        foreach (string propertyName in underlyingObject.Properties.PropertyNames)
                        {
                            if (propertyName.ToString().Trim() == a.i.슬쌉())
                            {
                                PropertyValueCollection propertyValue = underlyingObject.Properties[propertyName];
                                if (string.Join<object>(a.i.슬쌆(), propertyValue.Cast<object>()).Contains(a.i.슬슡()))
                                    return a.i.슬슴();
                            }
                        }
                    }
                    else
                        return a.i.슬슧();
                }
                return a.i.슬슧();
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬슺(), a.i.슬슦(), ex);
                return a.i.슬슧();
            }
        }

        /// <summary>
        /// Returns the group's Description, or string.Empty when the group is not found or the
        /// lookup throws.
        /// </summary>
        private string GetGroupDescription(PrincipalContext _principalContext, string _groupName)
        {
            try
            {
                string str = string.Empty;
                if (GroupPrincipal.FindByIdentity(_principalContext, _groupName) is GroupPrincipal byIdentity)
                    str = byIdentity.Description;
                return str;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싱(), a.i.슬실(), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Does nothing if the DSN already exists. Otherwise it reads the related group name, that
        /// group's description and the option through directory lookups, and builds a DSN from
        /// parts of them. Any exception is logged with the DSN name.
        /// </summary>
        private void CreateDsnFromDirectory(string _name)
        {
            try
            {
                if (DSNHelper.Exists(_name, true))
                    return;
                PrincipalContext principalContext = new PrincipalContext(ContextType.Domain);
                string group = this.FindRelatedGroupName(principalContext, _name);
                Logger.Write(a.i.슬쌁(), a.i.슬슠() + group);
                if (group == null)
                    return;
                string str1 = this.GetGroupDescription(principalContext, group);
                if (!(str1 != string.Empty))
                    return;
                // Takes the text after the last '-' of the group name. For "ab-cd-SRV1" this is
                // "SRV1".
                string str2 = ((IEnumerable<string>)group.Split('-')).Last<string>();
                // Both values come from the first ';' segment of the description. For
                // "host:db1=xyz;rest", str3 is "db1=xyz" (after the last ':') and str4 is "xyz"
                // (after the last '=').
                string str3 = ((IEnumerable<string>)((IEnumerable<string>)str1.Split(';')).First<string>().Split(':')).Last<string>();
                string str4 = ((IEnumerable<string>)((IEnumerable<string>)str1.Split(';')).First<string>().Split('=')).Last<string>();
                // The option is looked up by the DSN name _name, not by the related group name.
                string str5 = this.GetGroupOption(principalContext, _name);
                Logger.Write(a.i.슬슙(), a.i.슬싙() + str1);
                Logger.Write(a.i.슬싫(), a.i.슬신() + str2 + a.i.슬슥() + str3 + a.i.슬슌() + str4 + a.i.슬싵() + str5);
                // _name is passed as the DSN name and again in the fourth position. The option is
                // appended to a fixed prefix.
                DSNHelper.Create(_name, str2, str4, _name, a.i.싡(), a.i.슬싧() + str5, true, false, true, a.i.싡());
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬스(), a.i.슬싂() + _name, ex);
            }
        }

        /// <summary>
        /// Tries GetInterval() - 5 times. With the 10 set in OnStart that means 5 attempts, each
        /// followed by a one-second sleep when the lock is held, so the wait stays inside the
        /// cycle.
        /// </summary>
        private void WaitForRequestControl()
        {
            try
            {
                for (int index = 0; index < this.GetInterval() - 5L; ++index)
                {
                    var requestModel = GetDatabase().GetChatbotRequestControls();
                    ChatbotRequestControl firstOrDefault = DatabaseIntegration.QueryExtensions.GetFirstOrDefault<ChatbotRequestControl>(requestModel);
                    if (firstOrDefault != null)
                    {
                        DateTime now = DateTime.Now;
                        now = DateTime.Parse(now.ToString());
                        TimeSpan timeSpan = now.Subtract(firstOrDefault.UpdateDateTime);
                        // A lock row more than three minutes old counts as abandoned and is
                        // deleted. The next attempt can then insert its own row.
                        if (timeSpan.TotalMinutes > 3.0)
                            this.ReleaseRequestControl();
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        // The lock is a single row with a fixed id of 1. Whether the row exists is
                        // what decides who holds the lock. It is taken with a plain insert: when two
                        // agents find no row at the same moment, the key lets only one insert it,
                        // and the other keeps waiting.
                        ODBCManager odbcManager = new ODBCManager();
                        odbcManager.CommandModel = "INSERT INTO BETHADBA.GECHATBOT_CONTROLE_REQUISICOES (I_SEQUENCIAL, DATA_ATUALIZACAO) VALUES (?, ?)";
                        odbcManager.AddArgumentsValue("I_SEQUENCIAL", 1);
                        odbcManager.AddArgumentsValue("DATA_ATUALIZACAO", DateTime.Now);
                        try
                        {
                            ((ConexaoDBODBC)GetDatabase().Connection).ExecuteCommand(odbcManager, false);
                            // A successful insert means this agent now holds the lock.
                            break;
                        }
                        catch (System.Data.Odbc.OdbcException ex) when (ex.Errors.Count > 0 && ex.Errors[0].SQLState.StartsWith("23"))
                        {
                            // SQLSTATE class 23 is an integrity constraint violation, meaning
                            // another agent inserted first. Other ODBC errors are not caught here;
                            // they reach the outer catch and end the wait.
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬슩(), a.i.슬슝(), ex);
            }
        }

        /// <summary>
        /// The PostgreSQL counterpart of WaitForRequestControl, with the same attempt count and
        /// three-minute rule. Exactly one row means the lock is held. Any other count is treated as
        /// free, and a new row is added. A failing SaveChanges ends the wait through the outer
        /// catch.
        /// </summary>
        private void WaitForChatBotRequestControl()
        {
            try
            {
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                {
                    for (int index = 0; index < this.GetInterval() - 5L; ++index)
                    {
                        QueryableExtensions.Load(contextChatBot.ControleRequisicoes);
                        List<ChatbotRequestControl> list = contextChatBot.ControleRequisicoes.Local.ToList<ChatbotRequestControl>();
                        if (list.Count == 1)
                        {
                            DateTime now = DateTime.Now;
                            now = DateTime.Parse(now.ToString());
                            // The stored time goes through the same string round trip, so both
                            // sides are compared at whole-second precision.
                            TimeSpan timeSpan = now.Subtract(DateTime.Parse(list[0].UpdateDateTime.ToString()));
                            if (timeSpan.TotalMinutes > 3.0)
                                this.ReleaseChatBotRequestControl();
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            ChatbotRequestControl entity = new ChatbotRequestControl();
                            entity.UpdateDateTime = DateTime.Now;
                            contextChatBot.ControleRequisicoes.Add(entity);
                            contextChatBot.SaveChanges();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싗(), a.i.슬슣(), ex);
            }
        }

        /// <summary>
        /// Checks first and returns if no row exists. Otherwise Delete runs on the whole model with
        /// no filter.
        /// </summary>
        private void ReleaseRequestControl()
        {
            try
            {
                var requestModel = GetDatabase().GetChatbotRequestControls();
                if (DatabaseIntegration.QueryExtensions.GetFirstOrDefault<ChatbotRequestControl>(requestModel) == null)
                    return;
                var odbcModel = GetDatabase().GetChatbotRequestControls();
                DatabaseIntegration.QueryExtensions.Delete<ChatbotRequestControl>(odbcModel);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싽(), a.i.슬싓(), ex);
            }
        }

        /// <summary>
        /// Deletes only when exactly one row is loaded. With zero rows, or more than one, nothing
        /// is removed.
        /// </summary>
        private void ReleaseChatBotRequestControl()
        {
            try
            {
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                {
                    QueryableExtensions.Load(contextChatBot.ControleRequisicoes);
                    List<ChatbotRequestControl> list = contextChatBot.ControleRequisicoes.Local.ToList<ChatbotRequestControl>();
                    if (list.Count != 1)
                        return;
                    contextChatBot.ControleRequisicoes.RemoveRange((IEnumerable<ChatbotRequestControl>)list);
                    contextChatBot.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬싻(), a.i.슬슿(), ex);
            }
        }

        /// <summary>
        /// Starts the executable with the executor name and action id as arguments. The process is
        /// not kept in _runningProcesses; in this mode it is tracked only through the PID that
        /// MarkActionStarted writes into the row, which ResetTimedOutActions, RecoverOrphanActions
        /// and Stop read later.
        /// </summary>
        private void StartAction(ChatbotActions _chatbotActions, ChatbotExecutionAgent _chatbotExecutionAgent)
        {
            try
            {
                string shortPath = 슭.GetShortPath(a.i.슨심());
                if (!싞.싲(shortPath) || !File.Exists(shortPath))
                    return;
                Process process = new Process();
                process.StartInfo.FileName = shortPath;
                process.StartInfo.Arguments = string.Format(a.i.슬슱(), AgentSettings.GetExecutorName(), _chatbotActions.Id);
                // MarkActionStarted runs only when Start reports true, so a row never gets a PID
                // for a process that did not start.
                if (!process.Start())
                    return;
                this.MarkActionStarted(_chatbotActions, process, _chatbotExecutionAgent);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.슬슐(), a.i.슬슜(), ex);
            }
        }

        /// <summary>
        /// Starts a local action, possibly from a versioned copy of the executable, and tracks its
        /// process. The order after Start matters: LogAction must read the row before RemoveAction
        /// deletes it from the queue.
        /// </summary>
        private void StartLocalAction(ChatbotActionsDtoDW _chatbotActions)
        {
            try
            {
                string shortPath = 슭.GetShortPath(a.i.슨심());
                if (!string.IsNullOrEmpty(AgentSettings.VersionsFolder) && !string.IsNullOrEmpty(_chatbotActions.VSisContabil))
                {
                    // The folder name is VSisContabil with two fixed substrings removed, then a
                    // fixed separator, then ASisContabil formatted. It is combined with
                    // VersionsFolder and the default file name.
                    string str = _chatbotActions.VSisContabil.Replace(a.i.슨싉(), a.i.싡()).Replace(a.i.슨싹(), a.i.싡()) + a.i.슨싉() + string.Format(a.i.슨싒(), _chatbotActions.ASisContabil);
                    string path = Path.Combine(AgentSettings.VersionsFolder, str, Path.GetFileName(shortPath));
                    Logger.Write(a.i.슬싳(), a.i.슬싏() + path);
                    // The versioned copy is used only when that file exists. Otherwise the default
                    // path stays.
                    if (File.Exists(path))
                        shortPath = path;
                }
                Logger.Write(a.i.싺싲(), a.i.싺슨() + shortPath);
                if (!싞.싲(shortPath) || !File.Exists(shortPath))
                    return;
                Logger.Write(a.i.싺슬(), a.i.싺싺() + shortPath);
                Process process = new Process();
                process.StartInfo.FileName = shortPath;
                // Uses the same argument format as StartAction, but passes the action's Connection
                // where StartAction passes the executor name.
                process.StartInfo.Arguments = string.Format(a.i.슬슱(), _chatbotActions.Connection, _chatbotActions.Id);
                if (!process.Start())
                    return;
                TrackedProcess trackedProcess = new TrackedProcess();
                trackedProcess.SetProcess(process);
                trackedProcess.SetActionId(_chatbotActions.Id);
                // The start time is stamped after Start returns. KillTimedOutProcesses measures
                // the timeout from this value.
                trackedProcess.SetProcessingStartDate(DateTime.Now);
                trackedProcess.SetExecutionTimeout(_chatbotActions.ExecutionTimeout);
                this._runningProcesses.Add(trackedProcess);
                this.LogAction(_chatbotActions);
                this.ExecuteAfterStartCommand();
                this.RemoveAction(_chatbotActions);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슎(), a.i.싺쌅(), ex);
            }
        }

        /// <summary>
        /// Stores the agent id, PID and start time on the object and then in the row through an
        /// ODBC command. Failures are only logged, so the process keeps running even when the row
        /// was not updated.
        /// </summary>
        private void MarkActionStarted(
          ChatbotActions _chatbotAction,
          Process _process,
          ChatbotExecutionAgent _chatbotExecutionAgent)
        {
            try
            {
                _chatbotAction.ChatbotExecutionAgentId = new int?(_chatbotExecutionAgent.Id);
                _chatbotAction.PidContabil = new int?(_process.Id);
                _chatbotAction.ProcessingStartDate = DateTime.Now;
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.i.싺싰();
                odbcManager.AddArgumentsValue(a.i.슬슫(), _chatbotExecutionAgent.Id);
                odbcManager.AddArgumentsValue(a.i.슬싢(), _process.Id);
                odbcManager.AddArgumentsValue(a.i.싺싟(), DateTime.Now);
                odbcManager.AddArgumentsValue(a.i.슬싹(), _chatbotAction.Id);
                ((ConexaoDBODBC)GetDatabase().Connection).ExecuteCommand(odbcManager, false);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺승(), a.i.싺슔(), ex);
            }
        }

        /// <summary>
        /// Saves a JSON snapshot of the action row. If the row is already gone, Find returns null
        /// and Json.NET writes the text "null".
        /// </summary>
        private void LogAction(ChatbotActionsDtoDW _chatbotActions)
        {
            try
            {
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                {
                    ChatbotActions entity = contextChatBot.Acoes.Find(_chatbotActions.Id);
                    ChatbotActionLog chatbotActionLog = new ChatbotActionLog();
                    chatbotActionLog.Action = JsonConvert.SerializeObject(entity);
                    contextChatBot.AcoesLog.Add(chatbotActionLog);
                    contextChatBot.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슪(), a.i.싺싶(), ex);
            }
        }

        /// <summary>
        /// Runs one fixed SQL command on its own context after every local start.
        /// </summary>
        private void ExecuteAfterStartCommand()
        {
            try
            {
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                    contextChatBot.Database.ExecuteSqlCommand(a.i.싺싷());
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슞(), a.i.싺슯(), ex);
            }
        }

        /// <summary>
        /// Deletes the action from the queue table. If Find returns null, Remove throws, and the
        /// error is logged.
        /// </summary>
        private void RemoveAction(ChatbotActionsDtoDW _chatbotActions)
        {
            try
            {
                using (Context contextChatBot = GetPgsql().GetContextChatBot())
                {
                    ChatbotActions entity = contextChatBot.Acoes.Find(_chatbotActions.Id);
                    contextChatBot.Acoes.Remove(entity);
                    contextChatBot.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺싦(), a.i.싺슛(), ex);
            }
        }

        /// <summary>
        /// Drops exited processes first, then subtracts. With a maximum of 3 and 2 tracked, one of
        /// them exited, the result is 3 - 1 = 2. The result can be negative if the maximum shrinks,
        /// and callers stop on any value of 0 or less. An error yields 0, so nothing is dispatched.
        /// </summary>
        private int GetFreeLocalSlots()
        {
            try
            {
                this._runningProcesses.RemoveAll(p => p.GetProcess().HasExited);
                return AgentSettings.GetMaxActions() - this._runningProcesses.Count;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺싼(), a.i.싺싑(), ex);
                return 0;
            }
        }

        /// <summary>
        /// Counts this agent's rows matching the filter built from state 1 and the agent id, and
        /// subtracts them from the maximum. Any error, including an unregistered agent, yields 0.
        /// </summary>
        private int GetFreeSlots()
        {
            try
            {
                ChatbotExecutionAgent agent = this.FindExecutionAgent(GetDatabase());
                var odbcModel = GetDatabase().GetChatbotActions();
                string filter = string.Format(a.i.싺싕(), (short)1, agent.Id);
                return AgentSettings.GetMaxActions() - DatabaseIntegration.QueryExtensions.Get<ChatbotActions>(odbcModel, filter).Count;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슓(), a.i.싺슸(), ex);
                return 0;
            }
        }

        private int GetProcessorCount()
        {
            try
            {
                return Environment.ProcessorCount;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슳(), a.i.싺슼(), ex);
                return 1;
            }
        }

        /// <summary>
        /// _runningProcesses must exist before any cycle or forced Stop touches it.
        /// </summary>
        protected override void OnStart()
        {
            this.SetInterval(10L);
            this._runningProcesses = new System.Collections.Generic.List<TrackedProcess>();
        }

        protected override void OnFirstConnection()
        {
            // Registration comes first so that RecoverOrphanActions can find this agent. Both
            // methods rethrow their errors.
            this.RegisterExecutionAgent();
            this.RecoverOrphanActions();
        }

        /// <summary>
        /// Adds an agent row keyed by 싞.GetMacAddress(), the same value FindExecutionAgent filters
        /// on. It is skipped in local mode or when a row already exists.
        /// </summary>
        private void RegisterExecutionAgent()
        {
            try
            {
                if (AgentSettings.IsLocalMode() || this.FindExecutionAgent(GetDatabase()) != null)
                    return;
                ChatbotExecutionAgent entity = new ChatbotExecutionAgent();
                entity.LastExecution = DateTime.Now;
                entity.MacAddress = 싞.GetMacAddress();
                GetDatabase().GetChatbotExecutionAgents().InsertOrUpdate(entity);
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슭(), a.i.싺쌈(), ex);
                throw;
            }
        }

        /// <summary>
        /// For this agent's rows matching the filter built from states 0 and 1 and the agent id,
        /// checks that the PID is still a live process with the expected name. Anything else,
        /// whether a null PID, no such process or a different name, resets the row to pending and
        /// clears its agent and PID.
        /// </summary>
        private void RecoverOrphanActions()
        {
            try
            {
                if (AgentSettings.IsLocalMode())
                    return;
                ChatbotExecutionAgent agent = this.FindExecutionAgent(GetDatabase());
                var odbcModel1 = GetDatabase().GetChatbotActions();
                string filter1 = string.Format(a.i.싺식(), (short)0, (short)1, agent.Id);
                foreach (ChatbotActions chatbotActions in DatabaseIntegration.QueryExtensions.Get<ChatbotActions>(odbcModel1, filter1))
                {
                    try
                    {
                        Process processById = Process.GetProcessById(chatbotActions.PidContabil.Value);
                        if (!processById.ProcessName.ToLower().Equals(a.i.슬슮()))
                            throw new Exception(a.i.싺싡());
                    }
                    catch (Exception)
                    {
                        Logger.Debug(a.i.싺싉(), string.Format(a.i.싺심(), chatbotActions.Id), null);
                        chatbotActions.State = OnvioMessengerProcessingSituation.Pending;
                        chatbotActions.ChatbotExecutionAgentId = new int?();
                        chatbotActions.PidContabil = new int?();
                        chatbotActions.DependsCompany = ChatbotYesNo.No;
                        ODBCManager odbcManager = new ODBCManager();
                        odbcManager.CommandModel = a.i.싺슑();
                        odbcManager.AddArgumentsValue(a.i.슬슫(), DBNull.Value);
                        odbcManager.AddArgumentsValue(a.i.슬싞(), 0);
                        odbcManager.AddArgumentsValue(a.i.슬싢(), DBNull.Value);
                        odbcManager.AddArgumentsValue(a.i.슬싹(), chatbotActions.Id);
                        ((ConexaoDBODBC)GetDatabase().Connection).ExecuteCommand(odbcManager, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슚(), a.i.싺슘(), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the filter by concatenating a fixed prefix, the MAC value and a fixed suffix. It
        /// returns the first match, or null when the agent is not registered. Errors are logged and
        /// rethrown.
        /// </summary>
        private ChatbotExecutionAgent FindExecutionAgent(EmployeeChatbotDb _employeeChatbotDb)
        {
            try
            {
                string str = 싞.GetMacAddress();
                var odbcModel = _employeeChatbotDb.GetChatbotExecutionAgents();
                string filter = a.i.싺슗() + str + a.i.슨쌈();
                return DatabaseIntegration.QueryExtensions.Get<ChatbotExecutionAgent>(odbcModel, filter).FirstOrDefault<ChatbotExecutionAgent>();
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슕(), a.i.싺싘(), ex);
                throw;
            }
        }

        /// <summary>
        /// In local mode a failed PostgreSQL connection is logged, not thrown. Other modes defer to
        /// the base class.
        /// </summary>
        protected override void Connect()
        {
            if (AgentSettings.IsLocalMode())
            {
                try
                {
                    SetPgsql(new PGSQL());
                    if (!GetPgsql().ConnectDatabase(AgentSettings.ChatbotDatabase, AgentSettings.ChatbotHost, AgentSettings.ChatbotPort, AgentSettings.ChatbotUser, AgentSettings.ChatbotPassword, SystemDbContextEnum.CHATBOT))
                        Logger.Write(a.i.싺쌀(), a.i.싺싊() + GetPgsql().Error, null);
                }
                catch (Exception ex)
                {
                    Logger.Write(a.i.싺싁(), a.i.싺슢(), ex);
                }
            }
            else
                base.Connect();
        }

        /// <summary>
        /// A non-forced stop goes straight to the base class. A forced stop first asks the user
        /// whenever this agent still has running actions. If nothing is running, it falls through
        /// to the final base.Stop(false). On the confirm paths base.Stop(false) runs twice.
        /// </summary>
        public override void Stop(bool _force = false)
        {
            if (!_force)
            {
                base.Stop(false);
            }
            else
            {
                if (AgentSettings.IsLocalMode())
                {
                    if (this._runningProcesses.Count > 0)
                    {
                        // In local mode, a forced stop asks the user first. Declining throws StopCancelledException,
                        // which aborts the stop; accepting waits until every tracked process
                        // exits, without killing any.
                        if (MessageBox.Show(a.i.싺슏(), a.i.시(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            throw new StopCancelledException();
                        base.Stop(false);
                        while (this._runningProcesses.Count > 0)
                        {
                            this._runningProcesses.RemoveAll(f => f.GetProcess().HasExited);
                            Thread.Sleep(1000);
                        }
                    }
                }
                else
                {
                    EmployeeChatbotDb employeeChatbotDb;
                    try
                    {
                        // Uses a separate connection, so the stop does not depend on the agent's
                        // shared database object. If it cannot connect, the agent stops without
                        // asking.
                        employeeChatbotDb = new EmployeeChatbotDb(this.GetType().ToString(), AgentSettings.Login);
                        employeeChatbotDb.ConnectDatabase();
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(a.i.싺싐(), a.i.싺싞(), ex);
                        base.Stop(false);
                        return;
                    }
                    try
                    {
                        ChatbotExecutionAgent agent = this.FindExecutionAgent(employeeChatbotDb);
                        var odbcModel = employeeChatbotDb.GetChatbotActions();
                        string str = a.i.싺슫();
                        object[] objArray = new object[2]
                        {
                            (object) (short) 1,
                            (object) agent.Id
                        };
                        string filter = string.Format(str, objArray);
                        List<ChatbotActions> list = DatabaseIntegration.QueryExtensions.Get<ChatbotActions>(odbcModel, filter);
                        if (list.Count > 0)
                        {
                            if (MessageBox.Show(a.i.싺싢(), a.i.시(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                throw new StopCancelledException();
                            base.Stop(false);
                            // Queries are cancelled before the process trees are killed. Errors
                            // from a single kill are swallowed so the remaining actions are still
                            // processed.
                            this.CancelRunningQueries(employeeChatbotDb);
                            foreach (ChatbotActions chatbotActions in list)
                            {
                                try
                                {
                                    this.KillProcessTree(chatbotActions.PidContabil);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (StopCancelledException)
                    {
                        // Rethrown unchanged so the caller sees the cancellation. Without this
                        // catch the general handler below would log it as an error.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(a.i.싺싆(), a.i.싺싹(), ex);
                        throw;
                    }
                }
                base.Stop(false);
            }
        }

        /// <summary>
        /// Reads rows with an id in column 0 and a name in column 1, and runs a command formatted
        /// with the id for each row whose uppercased name matches a fixed string. If long.Parse
        /// fails, every later row is left unprocessed and the error is rethrown.
        /// </summary>
        private void CancelRunningQueries(EmployeeChatbotDb _employeeChatbotDb)
        {
            try
            {
                if (AgentSettings.IsLocalMode())
                    return;
                string commandModel = a.i.싺싒();
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = commandModel;
                using (DataTable dataTable = ((ConexaoDBODBC)_employeeChatbotDb.Connection).GetDataTable(odbcManager, a.i.싺싣(), false))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        string str1 = row[0].ToString();
                        string str2 = row[1].ToString();
                        if (a.i.싺싋().Equals(str2.ToUpper()))
                        {
                            ODBCManager odbcModel = new ODBCManager();
                            odbcModel.CommandModel = string.Format(a.i.싺쌃(), long.Parse(str1));
                            ((ConexaoDBODBC)_employeeChatbotDb.Connection).ExecuteCommand(odbcModel, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺슷(), a.i.싺쌂(), ex);
                throw;
            }
        }

        /// <summary>
        /// True when the fixed query returns any row. Errors are rethrown, so the caller's catch
        /// decides what to do.
        /// </summary>
        private bool HasBlockingSession(EmployeeChatbotDb _employeeChatbotDb)
        {
            try
            {
                string commandModel = a.i.싺슲();
                ODBCManager odbcModel = new ODBCManager();
                odbcModel.CommandModel = commandModel;
                using (DataTable dataTable = ((ConexaoDBODBC)_employeeChatbotDb.Connection).GetDataTable(odbcModel, a.i.싺시(), false))
                    return dataTable.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Logger.Write(a.i.싺싴(), a.i.싺슟(), ex);
                throw;
            }
        }
    }
}
