/*
 * Connects a messenger chatbot's web socket to the local accounting database and, in datacenter
 * mode, to a second database reached through PGSQL (the DW). StartWebSocketCommunication builds
 * the socket with this class's private callbacks, connects the databases and starts listening. The
 * callbacks then record incoming requests as chatbot actions, move their state on from completion
 * messages and status codes, rewrite notification counts and pass parameter messages on. Every
 * stored action goes through SaveChatbotAction, which also offers it to the DW. Outgoing answers
 * go through SendMenssegeResponse, which expands a layout with JSON values into text and sends it
 * as the action's conclusion.
 */
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Enums;
using OnvioMessengerCommons.Models;
using SyleTor.Converter;
using SyleTor.Database;
using SyleTor.Enums;
using SyleTor.Model;
using SyleTor.Model.Enums;
using SyleTor.Properties;
using SyleTor.Util;
using SyleTor.WebSocket;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using EFIntegration.PGSQL;
using Newtonsoft.Json;
using ConexoesDBODBC.Util;
using ConexoesDBODBC;
using DatabaseIntegration;
using Newtonsoft.Json.Linq;
namespace SyleTor
{
    public class SolbenorMessengerCommunication
    {
        #region Private Atributes
        /// <summary>
        /// Assigned only in StartWebSocketCommunication when Configuration.Datacenter is true. Each
        /// use below sits behind the same Datacenter check, so it is never touched otherwise.
        /// </summary>
        private EFIntegration.PGSQL.PGSQL _pgsql;
        #endregion

        #region Constructors
        /// <summary>
        /// Only builds the database context. No connection is opened until
        /// StartWebSocketCommunication runs, and Socket stays null until then.
        /// </summary>
        public SolbenorMessengerCommunication(OnvioMessengerConfiguration configuration)
        {
            Configuration = configuration;
            DbContext = new DbContextMesseger(Configuration);
            CommunicationStatus = CommunicationStatus.Stopped;
        }
        #endregion

        #region Public Atributes
        /// <summary>
        /// Stopped from construction until StartWebSocketCommunication sets Running right after
        /// starting the socket.
        /// </summary>
        public CommunicationStatus CommunicationStatus { get; private set; }
        #endregion

        #region Private Atributes
        private OnvioMessengerConfiguration Configuration { get; set; }
        private DbContextMesseger DbContext { get; set; }
        /// <summary>
        /// Assigned only by StartWebSocketCommunication, so GetCloseStatus, SendMenssegeResponse
        /// and StopWebsocketCommunicationAsync need that call to have run first.
        /// </summary>
        private DranenexWebSocket Socket { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handed to the socket as its error callback. Each error text becomes an Error log row
        /// with no action code, and CreateChatbotLog drops empty texts.
        /// </summary>
        public void ErroCallback(string erro)
        {
            CreateChatbotLog(erro, null, ChatbotLogType.Error);
        }
        /// <summary>
        /// The socket's general callback. It echoes the text to the console and stores it as an
        /// Info log row.
        /// </summary>
        public void GeneralCallback(string returnMessage)
        {
            Console.WriteLine(returnMessage);
            CreateChatbotLog(returnMessage, null, ChatbotLogType.Info);
        }

        /// <summary>
        /// Reads the close status straight from the socket created by StartWebSocketCommunication.
        /// </summary>
        public WebSocketCloseStatus? GetCloseStatus(out string closeStatusDescription)
        {
            return Socket.GetCloseStatus(out closeStatusDescription);
        }

        /// <summary>
        /// Looks the action up by Id in the local database. An unknown id gives null, which the
        /// other overload ignores.
        /// </summary>
        public void SendChatBotActionToDW(Guid chatBotActionId)
        {
            ChatbotActions chatBotAction = DbContext.ChatbotActions.GetFirstOrDefault(a => a.Id == chatBotActionId);
            SendChatBotActionToDW(chatBotAction);
        }

        /// <summary>
        /// Copies a local action into the DW only in datacenter mode, and only when the action is
        /// pending and is not a MainAction. Multi-report parents therefore never reach the DW; only
        /// their SubActions do. The version and minor release from the general system properties
        /// are written onto the action before it is added.
        /// </summary>
        public void SendChatBotActionToDW(ChatbotActions chatBotAction)
        {
            if ((Configuration.Datacenter) && (chatBotAction != null) &&
                (chatBotAction.ActionType != OnvioMessegerActionType.MainAction) &&
                (chatBotAction.State == OnvioMessengerProcessingSituation.Pending))
            {
                var generalSystemProperties = DbContext.GeneralSystemProperties.GetFirstOrDefault();
                chatBotAction.VSisContabil = generalSystemProperties.ContabilVersion;
                chatBotAction.ASisContabil = generalSystemProperties.ContabilMinorRelease;
                // A new context is created for each call and disposed at the end of the block, so
                // SaveChanges must run inside it.
                using (Context ctx = _pgsql.GetContextChatBot())
                {
                    ctx.Acoes.Add(chatBotAction);
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Overload for callers that hold the response type as a number. The enum cast is not
        /// range-checked, so an unknown number falls through the switch and returns false.
        /// </summary>
        public bool SendMenssegeResponse(Guid dranenexActionGuid, string responseJson, string responseLayout,
            string actionsParams, int responseType)
        {
            return SendMenssegeResponse(dranenexActionGuid, responseJson, responseLayout, actionsParams,
                (OnvioMessengerResponseType)responseType);
        }

        /// <summary>
        /// Returns the socket's send result, or false when the type is none of the three handled
        /// cases and nothing is sent. Document responses expand the layout with the responseJson
        /// values, keep only the messages whose conditions hold, and then fill the remaining
        /// placeholders from actionsParams. A manual response sends the Text of responseJson as it
        /// is. Ignore sends the ignore message in place of a conclusion.
        /// </summary>
        public bool SendMenssegeResponse(Guid dranenexActionGuid, string responseJson, string responseLayout,
            string actionsParams, OnvioMessengerResponseType responseType)
        {
            string responseMessege = "";
            bool result = false;
            switch (responseType)
            {
                case OnvioMessengerResponseType.DocumentResponse:
                case OnvioMessengerResponseType.DocumentsResponse:
                    XmlDocument xmlDoc = GenerateResponseXML(responseLayout, responseJson, responseType);
                    // Parameter placeholders are filled only after the XML has been reduced to
                    // plain text. Their values are therefore not XML-escaped and take no part in
                    // parsing.
                    responseMessege = ResponseXMLToText(xmlDoc);
                    responseMessege = PopulateParams(actionsParams, responseMessege);
                    result = Socket.SendMessageConclusion(dranenexActionGuid, responseMessege);
                    break;
                case OnvioMessengerResponseType.ManualResponse:
                    // responseJson must hold an object with a Text member here.
                    SolbenorMessegerTextResponse responseModel = Newtonsoft.Json.JsonConvert.DeserializeObject<SolbenorMessegerTextResponse>(responseJson);
                    result = Socket.SendMessageConclusion(dranenexActionGuid, responseModel.Text);
                    break;
                case OnvioMessengerResponseType.Ignore:
                    result = Socket.SendMessageIgnore(dranenexActionGuid);
                    break;
            }
            return result;
        }

        /// <summary>
        /// The socket is built with all callbacks first, but it is started only after DbContext
        /// and, in datacenter mode, the DW have been connected. A failed DW connection is only
        /// logged, and the socket still starts. Running is set as soon as the StartAsync call
        /// returns, without awaiting it.
        /// </summary>
        public void StartWebSocketCommunication()
        {
            Socket = new DranenexWebSocket(Configuration, ErroCallback, GeneralCallback, ActionCallback,
                                         GetOffsetCallBack, NotificationCallback, ProcessStatusCodeMessageCallback, DranenexParametrosWebSocketCallback);
            DbContext.ConnectDatabase();
            if (Configuration.Datacenter)
            {
                _pgsql = new EFIntegration.PGSQL.PGSQL();
                if (_pgsql.ConnectDatabase(Configuration.DBNameDW, Configuration.DBHostDW, Configuration.DBPortDW,
                    Configuration.DBUserDW, SecureStringToString.Convert(Configuration.DBPassDW), SystemDbContextEnum.CHATBOT))
                {
                    Log.WriteLine("DW conectou com sucesso.");
                }
                else
                {
                    Log.WriteLine("Falha ao conectar com o DW." + _pgsql.Error);
                }
            }
            Log.WriteLine("StartAsync");
            Socket.StartAsync();
            CommunicationStatus = CommunicationStatus.Running;
        }

        /// <summary>
        /// Stops and awaits the socket before disconnecting the database. CommunicationStatus is
        /// not changed here.
        /// </summary>
        public async Task StopWebsocketCommunicationAsync()
        {
            await Socket.StopAsync();
            DbContext.DisconnectDatabase();
        }

        /// <summary>
        /// In datacenter mode only, reads every DW action of the given company once, then sends
        /// each locally pending action whose Id is not among them. For example, if the DW holds A
        /// and B and the local pending rows are A and C, only C is sent. The local query filters
        /// only by situation, and SendChatBotActionToDW still drops MainAction rows.
        /// </summary>
        public void SynchronizePendingActionsWithDW(Guid solbenorCompany)
        {
            if (Configuration.Datacenter)
            {
                using (Context ctx = _pgsql.GetContextChatBot())
                {
                    // AsNoTracking keeps these rows out of change tracking; they are used only to
                    // compare Ids.
                    List<ChatbotActions> dwActions = ctx.Acoes.AsNoTracking().Where(a => a.OnvioCompanyId == solbenorCompany).ToList();
                    foreach (ChatbotActions pendingActionOnContabil in DbContext.ChatbotActions.Get($@"SITUACAO = {(short)OnvioMessengerProcessingSituation.Pending}"))
                    {
                        if (!dwActions.Any(a => a.Id == pendingActionOnContabil.Id))
                        {
                            SendChatBotActionToDW(pendingActionOnContabil);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty messages are skipped, so callers can pass texts that may be empty without
        /// creating blank rows. LogDateTime is local time.
        /// </summary>
        protected void CreateChatbotLog(string message, Guid? actionCode = null,
                                                        ChatbotLogType logType = ChatbotLogType.Info)
        {
            if (!String.IsNullOrEmpty(message))
            {
                ChatbotLog chatbotLog = new ChatbotLog()
                {
                    ActionCode = actionCode,
                    LogDateTime = DateTime.Now,
                    Message = message,
                    Type = logType
                };
                DbContext.ChatbotLog.InsertOrUpdate(chatbotLog);
            }
        }

        /// <summary>
        /// Dispatches on the provider's message status. PENDING and SENDING create a local action
        /// unless one already has this message's external id, so a redelivered request is stored
        /// only once. DONE either closes an existing action or, if none exists, creates one. The
        /// new action is concluded when the message carries a response and pending otherwise. Any
        /// other status is ignored.
        /// </summary>
        private void ActionCallback(DranenexChatbotMessage returnMessage, Guid messageUuid, DateTime receivedAt,
                                                                       MessageStatus messageStatus)
        {
            if (messageStatus == MessageStatus.PENDING || messageStatus == MessageStatus.SENDING)
            {
                ChatbotActions chatbotAction = DbContext.ChatbotActions.GetFirstOrDefault(a => a.ExternalId == messageUuid);
                if (chatbotAction == null)
                {
                    CreateChatbotAction(returnMessage, messageUuid, receivedAt);
                }
            }
            else if (messageStatus == MessageStatus.DONE)
            {
                ChatbotActions chatbotAction = DbContext.ChatbotActions.GetFirstOrDefault(a => a.ExternalId == messageUuid);
                if (chatbotAction != null)
                {
                    // Runs only when the DONE message carries a response and the action is not
                    // already concluded. Earlier error rows for the action are deleted, and the
                    // action is marked concluded with DEPENDE_ESCRITORIO set to No. The response
                    // text is then stored as the action's error reason.
                    if (!string.IsNullOrEmpty(returnMessage.Response) && chatbotAction.State != OnvioMessengerProcessingSituation.Concluded)
                    {
                        ODBCManager manager = new ODBCManager();
                        // Deleting earlier error rows first leaves the response written below as
                        // the action's only error record.
                        manager.CommandModel = "DELETE FROM BETHADBA.GECHATBOT_ACOES_ERRO WHERE GUID_ACAO = ?";
                        manager.AddArgumentsValue("GUID_ACAO", chatbotAction.Id);
                        DbContext.Connection.ExecuteCommand(manager);
                        manager = new ODBCManager();
                        manager.CommandModel = "UPDATE BETHADBA.GECHATBOT_ACOES SET SITUACAO = ?, DEPENDE_ESCRITORIO = ? WHERE GUID_ACAO = ?";
                        manager.AddArgumentsValue("SITUACAO", (int)OnvioMessengerProcessingSituation.Concluded);
                        manager.AddArgumentsValue("DEPENDE_ESCRITORIO", (int)ChatbotYesNo.No);
                        manager.AddArgumentsValue("GUID_ACAO", chatbotAction.Id);
                        DbContext.Connection.ExecuteCommand(manager);
                        ChatbotError chatBotError = new ChatbotError()
                        {
                            Id = chatbotAction.Id,
                            ErrorDateTime = DateTime.Now,
                            MessageReason = returnMessage.Response
                        };
                        DbContext.ChatbotError.InsertOrUpdate(chatBotError);
                    }
                }
                else
                {
                    CreateChatbotAction(returnMessage, messageUuid, receivedAt, !string.IsNullOrEmpty(returnMessage.Response));
                }
            }
        }

        /// <summary>
        /// True when the installed accounting version is at least the requested one. The installed
        /// version is built by removing dots and dashes and appending the minor release as two
        /// digits: "10.2" with release 5 gives "10205". That string is then compared as text with
        /// the requested version. With no general properties row the result is false. A null
        /// requested version sorts below any string, so it passes.
        /// </summary>
        private bool CheckContabilVersion(string version)
        {
            bool result = false;
            var generalSystemProperties = DbContext.GeneralSystemProperties.GetFirstOrDefault();
            if (generalSystemProperties != null)
            {
                string actualVersion = $@"{generalSystemProperties.ContabilVersion.Replace(".", "").Replace("-", "")}{string.Format("{0:00}", generalSystemProperties.ContabilMinorRelease)}";
                VersionSituation verionSituation = CheckVersion(actualVersion, version);
                result = verionSituation == VersionSituation.Higher || verionSituation == VersionSituation.Equals;
            }
            return result;
        }

        /// <summary>
        /// Uses string.CompareTo, a culture-aware text comparison rather than a numeric one.
        /// Strings of equal length made of digits order as numbers: "10205" against "10199" gives
        /// Higher. version1 must not be null, while a null version2 makes the result Higher.
        /// </summary>
        private VersionSituation CheckVersion(string version1, string version2)
        {
            VersionSituation versionSituation = VersionSituation.None;
            int comparisonResult = version1.CompareTo(version2);
            if (comparisonResult == 0)
            {
                versionSituation = VersionSituation.Equals;
            }
            else if (comparisonResult > 0)
            {
                versionSituation = VersionSituation.Higher;
            }
            else if (comparisonResult < 0)
            {
                versionSituation = VersionSituation.Lower;
            }
            return versionSituation;
        }

        /// <summary>
        /// Builds and stores the local action for an incoming request. The workload's version and
        /// the report's situation decide the starting state and whether an error row is written. A
        /// multi-report with children becomes a MainAction followed by one SubAction per child
        /// report. All of them share the message's external id and are linked through MainAction.
        /// done marks a request the provider has already closed, and it skips the version and
        /// report checks.
        /// </summary>
        private void CreateChatbotAction(DranenexChatbotMessage dranenexMessage, Guid messageUuid, DateTime receivedAt, bool done = false)
        {
            ChatbotError chatbotError = null;
            bool isMultiReport = false;
            VersionMetadata versionMetadata = null;
            try
            {
                // The workload is turned back into text and read as version metadata. Any parsing
                // failure leaves versionMetadata null.
                versionMetadata = JsonConvert.DeserializeObject<VersionMetadata>(Convert.ToString(dranenexMessage.Workload));
            }
            catch (Exception ex)
            {
                CreateChatbotLog("Error on get version from report: " + ex.Message, null, ChatbotLogType.Error);
            }
            // An unreadable workload goes on as one without a version.
            bool validVersion = CheckContabilVersion(versionMetadata?.Version);
            // Always returns a report. When the work id is unknown, it is an empty one with
            // situation Nonexistent.
            ChatbotReport chatbotReport = GetChatbotReport(dranenexMessage.WorkId, versionMetadata?.Version);
            List<ChatbotReport> childrenReports = null;
            // MultiReport is a numeric flag, and only the value 1 triggers the child lookup.
            if (chatbotReport.MultiReport == 1)
            {
                StringBuilder reportParam = new StringBuilder();
                // Child report codes are joined into a comma list: children 12 and 15 give "12,15"
                // and the query CODIGO IN(12,15).
                foreach (ChatbotChildrenReports child in DbContext.ChatbotChildrenReports.Get($"CODIGO_RELATORIO = {chatbotReport.Id}"))
                {
                    if (reportParam.Length == 0)
                    {
                        reportParam.Append(child.ChildReport);
                    }
                    else
                    {
                        reportParam.Append("," + child.ChildReport);
                    }
                }
                // With no child rows there is no list to query, and the report is a normal one.
                childrenReports = reportParam.Length == 0 ? new List<ChatbotReport>() : DbContext.ChatbotReport.Get("CODIGO IN(" + reportParam.ToString() + ")");
                // Only child reports that are actually found make this a MainAction. Listed
                // children missing from the report table leave the action Normal.
                if (childrenReports.Count > 0)
                {
                    isMultiReport = true;
                }
            }
            Guid chatbotActionId = Guid.NewGuid();
            // ToLocalTime treats a value of Unspecified kind as UTC. ExternalReceivedDate keeps
            // the value as received, while ExternalRequestDate holds the local conversion.
            DateTime providerRequestDate = receivedAt.ToLocalTime();
            //Realiza um get, pois este é setado no StartUp do programa e consultar do DB evita a passagem por parâmetro e a possibilidade de passar valor errado.
            GeneralSystemProperties generalSystemProperties = DbContext.GeneralSystemProperties.GetFirstOrDefault();
            // State starts as Concluded for done requests and Pending otherwise, and the checks
            // below may change it. OrigemDominioWeb records whether this instance runs in
            // datacenter mode.
            ChatbotActions chatbotAction = new ChatbotActions()
            {
                Id = chatbotActionId,
                State = done ? OnvioMessengerProcessingSituation.Concluded : OnvioMessengerProcessingSituation.Pending,
                ExternalId = messageUuid,
                OnvioCompanyId = Configuration.CompanyId,
                OnvioClientId = dranenexMessage.ClientId,
                OnvioContactData = JsonConvert.SerializeObject(dranenexMessage.RequestedByClientUserContact),
                OnvioReportId = dranenexMessage.WorkId,
                ReportId = chatbotReport?.Id,
                Params = JsonConvert.SerializeObject(dranenexMessage.Workload),
                ExternalReceivedDate = receivedAt,
                ExternalRequestDate = providerRequestDate,
                ContabilRequestDate = DateTime.Now,
                Connection = Configuration.DBServer,
                ExecutionTimeout = chatbotReport.ExecutionTimeout,
                ActionType = isMultiReport ? OnvioMessegerActionType.MainAction : OnvioMessegerActionType.Normal,
                OrigemDominioWeb = Configuration.Datacenter ? ChatbotYesNo.Yes : ChatbotYesNo.No,
                VSisContabil = generalSystemProperties.ContabilVersion,
                ASisContabil = generalSystemProperties.ContabilMinorRelease
            };
            // A closed request that carries a response keeps that response as its error reason.
            if (done && !string.IsNullOrEmpty(dranenexMessage.Response))
            {
                chatbotError = new ChatbotError() { ErrorDateTime = DateTime.Now, MessageReason = dranenexMessage.Response };
            }
            // An unsupported version takes priority over the report checks. For example, a request
            // for 10300 with 10205 installed becomes Error with UnsupportedVersion, whatever the
            // report's situation. A valid version with report situation OK leaves the action
            // pending with no error row.
            if (!done)
            {
                if (!validVersion || chatbotReport.Situation != ChatbotReportSituation.OK)
                {
                    chatbotError = new ChatbotError() { ErrorDateTime = DateTime.Now};
                    if (!validVersion)
                    {
                        chatbotAction.State = OnvioMessengerProcessingSituation.Error;
                        chatbotAction.DependsCompany = ChatbotYesNo.Yes;
                        chatbotError.MessageReason = Resources.UnsupportedVersion;
                    }
                    else
                    {
                        switch(chatbotReport.Situation)
                        {
                            case ChatbotReportSituation.Nonexistent:
                                chatbotAction.State = OnvioMessengerProcessingSituation.Error;
                                chatbotAction.DependsCompany = ChatbotYesNo.Yes;
                                chatbotError.MessageReason = Resources.NonExistentReport;
                                break;
                            // OutOfDateIntenal means the report's stored version is lower than the
                            // request's.
                            case ChatbotReportSituation.OutOfDateIntenal:
                                chatbotAction.State = OnvioMessengerProcessingSituation.Error;
                                chatbotAction.DependsCompany = ChatbotYesNo.Yes;
                                chatbotError.MessageReason = Resources.UnsupportedVersion;
                                break;
                            // Here the report's stored version is higher than the request's, or
                            // the request had no version. The action does not fail; it is queued
                            // as a manual reply carrying the ProcessingError text, with
                            // DependsCompany set to No.
                            case ChatbotReportSituation.OutOfDateExternal:
                                chatbotAction.State = OnvioMessengerProcessingSituation.WaitingClientResponseSend;
                                chatbotAction.DependsCompany = ChatbotYesNo.No;
                                chatbotAction.ResponseType = OnvioMessengerResponseType.ManualResponse;
                                SolbenorMessegerTextResponse textResponse = new SolbenorMessegerTextResponse()
                                {
                                    Text = Resources.ProcessingError
                                };
                                chatbotAction.ResponseJson = JsonConvert.SerializeObject(textResponse);
                                chatbotError.MessageReason = Resources.ProcessingError;
                                break;
                        }
                    }
                }
            }
            try
            {
                // The main action is saved, and offered to the DW, before its children, so each
                // SubAction's MainAction refers to a stored row. If any save throws, the remaining
                // children and the error row are skipped and only a general log entry is written.
                SaveChatbotAction(chatbotAction);
                if (isMultiReport)
                {
                    //Realiza a inserção de cada relatório para a filha.
                    foreach (ChatbotReport childReport in childrenReports)
                    {
                        Guid childrenReportStateId = Guid.NewGuid();
                        // Each child copies the parent's external id, timeout and parameters. For
                        // done requests, children are marked Processed rather than Concluded.
                        chatbotAction = new ChatbotActions()
                        {
                            Id = childrenReportStateId,
                            State = done ? OnvioMessengerProcessingSituation.Processed : OnvioMessengerProcessingSituation.Pending,
                            ExternalId = messageUuid,
                            OnvioCompanyId = Configuration.CompanyId,
                            OnvioClientId = dranenexMessage.ClientId,
                            OnvioContactData = JsonConvert.SerializeObject(dranenexMessage.RequestedByClientUserContact),
                            OnvioReportId = childReport.ReportGuid,
                            ReportId = childReport?.Id,
                            Params = JsonConvert.SerializeObject(dranenexMessage.Workload),
                            ExternalReceivedDate = receivedAt,
                            ExternalRequestDate = providerRequestDate,
                            ContabilRequestDate = DateTime.Now,
                            Connection = Configuration.DBServer,
                            ExecutionTimeout = chatbotReport.ExecutionTimeout,
                            ActionType = OnvioMessegerActionType.SubAction,
                            MainAction = chatbotActionId,
                            OrigemDominioWeb = Configuration.Datacenter ? ChatbotYesNo.Yes : ChatbotYesNo.No,
                            VSisContabil = generalSystemProperties.ContabilVersion,
                            ASisContabil = generalSystemProperties.ContabilMinorRelease
                        };
                        SaveChatbotAction(chatbotAction);
                    }
                }
                // The error row always takes the main action's id, never a child's. A failure here
                // is logged on its own and does not undo the saved actions.
                if (chatbotError != null)
                {
                    try
                    {
                        chatbotError.Id = chatbotActionId;
                        DbContext.ChatbotError.InsertOrUpdate(chatbotError);
                    }
                    catch (Exception exc)
                    {
                        Log.WriteLine(exc.Message);
                        CreateChatbotLog("Error on insert Action Error on Contabil database: " + exc.Message, chatbotActionId, ChatbotLogType.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine(ex.Message);
                CreateChatbotLog("Error on insert action on Contabil database: " + ex.Message, null, ChatbotLogType.Error);
            }
        }

        /// <summary>
        /// Builds the XML from the layout. A single-message DocumentResponse is wrapped in a
        /// mensagem element unless it already closes one, and the whole layout is placed inside a
        /// mensagens root. For each top-level property of responseJson, {Name} is replaced with the
        /// escaped value. The markers Name_true and Name_false become attributes stating whether
        /// the value is non-blank. For example, with {"valor":""}, &lt;mensagem valor_true&gt;Total
        /// {valor}&lt;/mensagem&gt; becomes &lt;mensagem valor="False"&gt;Total &lt;/mensagem&gt;.
        /// </summary>
        private XmlDocument GenerateResponseXML(string responseLayout, string responseJson, OnvioMessengerResponseType responseType)
        {
            string responseMessege = responseLayout;
            Log.WriteLine("responseMessege" + responseMessege);
            if (responseType == OnvioMessengerResponseType.DocumentResponse && !responseMessege.Contains("</mensagem>"))
            {
                responseMessege = "<mensagem>" + responseLayout + "</mensagem>";
            }
            responseMessege = "<mensagens>" + responseMessege + "</mensagens>";
            Log.WriteLine("responseMessege" + responseMessege);
            dynamic responseObj = Newtonsoft.Json.JsonConvert.DeserializeObject(responseJson);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(responseObj))
            {
                string trueLayout = property.Name + "_true";
                string falseLayout = property.Name + "_false";
                string propertyValue;
                try
                {
                    // Any failure while reading the value, such as a null result, falls back to an
                    // empty string, which counts as blank.
                    propertyValue = property.GetValue(responseObj).ToString();
                }
                catch (Exception ex)
                {
                    Log.WriteLine("erro propertyValue" + ex);
                    propertyValue = "";
                }
                bool validateLayout = !string.IsNullOrEmpty(propertyValue.Trim());
                // The value is escaped, so a text such as "Souza & Filhos" keeps the XML valid.
                responseMessege = responseMessege.Replace("{" + property.Name + "}", System.Security.SecurityElement.Escape(propertyValue));
                responseMessege = responseMessege.Replace(trueLayout, property.Name + "=\"" + validateLayout + "\"");
                responseMessege = responseMessege.Replace(falseLayout, property.Name + "=\"" + (!validateLayout) + "\"");
            }
            XmlDocument xmlDoc = new XmlDocument();
            Log.WriteLine("responseMessege" + responseMessege);
            // If the layout is not well-formed XML after replacement, LoadXml throws out of
            // SendMenssegeResponse.
            xmlDoc.LoadXml(responseMessege);
            return xmlDoc;
        }

        private ChatbotReport GetChatbotReport(Guid workId, string actionVersion)
        {
            // The situation is taken before an unknown report is replaced by an empty instance, so
            // it is Nonexistent and callers still always receive a non-null report.
            ChatbotReport chatbotReport = DbContext.ChatbotReport.GetFirstOrDefault(r => r.ReportGuid == workId);
            ChatbotReportSituation situation = GetReportSituation(chatbotReport, actionVersion);
            if (chatbotReport == null)
            {
                chatbotReport = new ChatbotReport();
            }
            chatbotReport.Situation = situation;
            return chatbotReport;
        }

        /// <summary>
        /// Handed to the socket as its offset callback: returns the latest external received date
        /// stored locally. An empty table yields a NULL maximum whose text is empty and fails to
        /// parse. That case and a result with no rows both return DateTime's default value.
        /// </summary>
        private DateTime GetOffsetCallBack()
        {
            DateTime offset = new DateTime();
            ODBCManager odBCManager = new ODBCManager()
            {
                CommandModel = "SELECT MAX(DATA_HORA_RECEBIMENTO_EXTERNA) AS MAX_DATE FROM BETHADBA.GECHATBOT_ACOES",
                TableName = "GECHATBOT_ACOES"
            };
            using (DataTable dataTable = DbContext.Connection.GetDataTable(odBCManager))
            {
                if (dataTable.Rows.Count > 0 && !DateTime.TryParse(dataTable.Rows[0]["MAX_DATE"].ToString(), out offset))
                {
                    offset = new DateTime();
                }
            }
            return offset;
        }

        /// <summary>
        /// Asks the database server for its current time. A value that fails to parse falls back to
        /// the local DateTime.Now, while a result with no rows returns DateTime's default value.
        /// </summary>
        private DateTime GetServerDateTime()
        {
            DateTime dateTimeNow = new DateTime();
            ODBCManager odBCManager = new ODBCManager()
            {
                CommandModel = "SELECT GetDate() AS DATETIME_NOW FROM DUMMY",
                TableName = "DUMMY_DATETIMENOW"
            };
            using (DataTable dataTable = DbContext.Connection.GetDataTable(odBCManager))
            {
                if (dataTable.Rows.Count > 0 && !DateTime.TryParse(dataTable.Rows[0]["DATETIME_NOW"].ToString(), out dateTimeNow))
                {
                    dateTimeNow = DateTime.Now;
                }
            }
            return dateTimeNow;
        }

        /// <summary>
        /// Compares the report's stored version with the request's version. A higher report version
        /// gives OutOfDateExternal, a lower one gives OutOfDateIntenal, an equal one gives OK, and
        /// a missing report gives Nonexistent. A null request version compares as lower than the
        /// report's version, so it yields OutOfDateExternal.
        /// </summary>
        private ChatbotReportSituation GetReportSituation(ChatbotReport report, string actionVersion)
        {
            ChatbotReportSituation situation;
            if (report == null)
            {
                situation = ChatbotReportSituation.Nonexistent;
            }
            else
            {
                switch (CheckVersion(report.ContabilVersion, actionVersion))
                {
                    case VersionSituation.Higher:
                        situation = ChatbotReportSituation.OutOfDateExternal;
                        break;
                    case VersionSituation.Lower:
                        situation = ChatbotReportSituation.OutOfDateIntenal;
                        break;
                    default:
                        situation = ChatbotReportSituation.OK;
                        break;
                }
            }
            return situation;
        }

        /// <summary>
        /// Replaces the notification counts. The table is emptied first. Then each property of
        /// notificationList, named by a contact Guid and holding a count, is written for the local
        /// user with that ContactId. Contacts with no matching user are skipped. A name that is not
        /// a Guid, or any failure for one user, ends the whole loop through the outer catch, and
        /// later contacts are not written.
        /// </summary>
        private void NotificationCallback(dynamic notificationList)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = "DELETE FROM BETHADBA.GECHATBOT_NOTIFICACOES";
                DbContext.Connection.ExecuteCommand(odbcManager);
                List<Users> users = DbContext.Users.Get().ToList();
                foreach (var property in TypeDescriptor.GetProperties(notificationList))
                {
                    Guid contactId = Guid.Parse(((PropertyDescriptor)property).Name);
                    try
                    {
                        Users user = users.FirstOrDefault(u => u.ContactId == contactId);
                        if (user != null)
                        {
                            // The dynamic value is converted to int here. A value that cannot be
                            // converted throws and is reported with the contact id.
                            int numberOfNotification = property.GetValue(notificationList);
                            // An existing row for the user decides between UPDATE and INSERT. The
                            // arguments below are added in the order both statements' placeholders
                            // expect: quantity, user, type.
                            List<ChatbotNotification> notifications = DbContext.ChatbotNotification.Get($@"CODI_USUARIO = {user.Id} AND TIPO_USUARIO = {user.UserType}").ToList();
                            StringBuilder stringBuilder = new StringBuilder();
                            if (notifications.Count > 0)
                            {
                                stringBuilder.Append("UPDATE BETHADBA.GECHATBOT_NOTIFICACOES SET QUANTIDADE = ? WHERE CODI_USUARIO = ? AND TIPO_USUARIO = ?");
                            }
                            else
                            {
                                stringBuilder.Append("INSERT INTO BETHADBA.GECHATBOT_NOTIFICACOES (QUANTIDADE, CODI_USUARIO, TIPO_USUARIO) VALUES (?,?,?)");
                            }
                            ODBCManager manager = new ODBCManager();
                            manager.AddArgumentsValue("QUANTIDADE", numberOfNotification);
                            manager.AddArgumentsValue("CODI_USUARIO", user.Id);
                            manager.AddArgumentsValue("TIPO_USUARIO", user.UserType);
                            manager.CommandModel = stringBuilder.ToString();
                            DbContext.Connection.ExecuteCommand(manager);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Failed to generate notification for user {contactId}." +
                                                $"Erro: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                CreateChatbotLog(ex.Message, null, ChatbotLogType.Error);
            }
        }

        /// <summary>
        /// Reads the message's metadata as the parameters model and passes it to ControleParametros
        /// along with this DbContext. Any failure, including unreadable JSON, is only logged.
        /// </summary>
        private void DranenexParametrosWebSocketCallback(SocketMessage parametros)
        {
            try
            {
                var objeto = JsonConvert.DeserializeObject<SyleTor.Model.metadata>(Convert.ToString(parametros.Data.Metadata));

                var controleParametros = new Util.ControleParametros(DbContext);

                controleParametros.AtualizaParametros(objeto);
            }
            catch (Exception ex)
            {
                CreateChatbotLog(ex.Message, null, ChatbotLogType.Error);
            }

        }

        /// <summary>
        /// Fills placeholders still left in the final text from the action's JSON parameters,
        /// unescaped. It skips parsing when no '{' is present and stops as soon as none remain. For
        /// example, with "Client {name}" and {"name":"North","code":"1"}, the loop ends after name.
        /// Placeholders with no matching parameter stay as they are.
        /// </summary>
        private string PopulateParams(string actionsParams, string responseMessege)
        {
            if (responseMessege.Contains("{"))
            {
                dynamic actionsParamsObj = JsonConvert.DeserializeObject(actionsParams);
                foreach (PropertyDescriptor field in TypeDescriptor.GetProperties(actionsParamsObj))
                {
                    string propertyValue;
                    try
                    {
                        propertyValue = field.GetValue(actionsParamsObj).ToString();
                    }
                    catch (Exception)
                    {
                        propertyValue = "";
                    }
                    responseMessege = responseMessege.Replace("{" + field.Name + "}", propertyValue);
                    if (!responseMessege.Contains("{")) { break; }
                }
            }
            return responseMessege;
        }

        /// <summary>
        /// Keeps the text of each mensagem whose attributes all read as true, one line per message.
        /// A message with no attributes is always kept. Convert.ToBoolean accepts True or False in
        /// any letter case and throws on anything else, so every attribute in a layout must hold
        /// boolean text.
        /// </summary>
        private string ResponseXMLToText(XmlDocument xmlDoc)
        {
            XmlNodeList messegesNodeList = xmlDoc.SelectSingleNode("mensagens").SelectNodes("mensagem");
            StringBuilder validMessageText = new StringBuilder();
            foreach (XmlNode node in messegesNodeList)
            {
                bool validated = true;
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    validated = Convert.ToBoolean(attribute.Value);
                    if (!validated)
                    {
                        break;
                    }
                }
                if (validated)
                {
                    validMessageText.AppendLine(node.InnerText);
                }
            }
            return validMessageText.ToString();
        }

        /// <summary>
        /// Every action is stored locally first. In datacenter mode it is then offered to the DW,
        /// and a DW failure is only logged against the action, so the local save stands.
        /// </summary>
        private void SaveChatbotAction(ChatbotActions chatBotAction)
        {
            DbContext.ChatbotActions.InsertOrUpdate(chatBotAction);
            if (Configuration.Datacenter)
            {
                try
                {
                    SendChatBotActionToDW(chatBotAction);
                }
                catch (Exception ex)
                {
                    Log.WriteLine(ex.Message);
                    CreateChatbotLog("Error on insert action on DW database: " + ex.Message + "-" + ex.InnerException?.Message,
                                     chatBotAction.Id, ChatbotLogType.Error);
                }
            }
        }

        /// <summary>
        /// Acts on the provider's status code for a sent message. FailedDependency goes to the
        /// retry path. BadRequest, NotFound and PreconditionFailed mark the actions with that
        /// external id as Error and store the code as the reason. Other codes are ignored. Every
        /// exception, including a missing message id, ends in a log row.
        /// </summary>
        private void ProcessStatusCodeMessageCallback(SocketMessage returnMessage)
        {
            try
            {
                if (returnMessage.Data.MessageUuid == Guid.Empty)
                    throw new Exception("id da mensagem ausente");

                switch ((StatusCodeDranenexResponse)returnMessage.StatusCode)
                {
                    //Falha de Dependência
                    case StatusCodeDranenexResponse.FailedDependency:
                        {
                            UpdateChatBotAcaoStatusWaitingSend(returnMessage.Data.MessageUuid);
                            break;
                        }
                    //Erro nao catalogado
                    case StatusCodeDranenexResponse.BadRequest:
                    case StatusCodeDranenexResponse.NotFound:
                    case StatusCodeDranenexResponse.PreconditionFailed:
                        {
                            UpdateChatBotAcaoStatusError(returnMessage.Data.MessageUuid);
                            InsertOrUpdateChatbotError(returnMessage.Data.MessageUuid, (int)returnMessage.StatusCode);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine(ex.Message);
                CreateChatbotLog("Error processing message return status: " + ex.Message + "-" + ex.InnerException?.Message, null, ChatbotLogType.Error);
            }
        }

        /// <summary>
        /// Allows up to ten retries. Each FailedDependency below the limit sets the actions back to
        /// WaitingClientResponseSend and raises RETENTATIVAS_RESPOSTA by one. For example, a count
        /// of 9 becomes 10 and the message is retried; the next failure reads 10 and turns into
        /// Error with the FailedDependency code.
        /// </summary>
        private void UpdateChatBotAcaoStatusWaitingSend(Guid messageUuid)
        {
            int NUMERO_MAXIMO_ENVIO_ACOES = 10;
            int QuantidadeTentativasParaAAcao = BuscarQuantidadeDeTentativasDeEnvioParaAAcao(messageUuid);
            if (QuantidadeTentativasParaAAcao < NUMERO_MAXIMO_ENVIO_ACOES)
            {
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = "UPDATE BETHADBA.GECHATBOT_ACOES SET SITUACAO = ?, RETENTATIVAS_RESPOSTA = RETENTATIVAS_RESPOSTA + 1  WHERE GUID_EXTERNO = ?"
                };
                manager.AddArgumentsValue("SITUACAO", (int)OnvioMessengerProcessingSituation.WaitingClientResponseSend);
                manager.AddArgumentsValue("GUID_EXTERNO", messageUuid);
                DbContext.Connection.ExecuteCommand(manager);
            }
            else
            {
                UpdateChatBotAcaoStatusError(messageUuid);
                InsertOrUpdateChatbotError(messageUuid, (int)StatusCodeDranenexResponse.FailedDependency);
            }
        }


        /// <summary>
        /// Reads the retry count from the first local action with this external id. With no such
        /// action the lookup returns null and the property read throws, which the status callback
        /// logs.
        /// </summary>
        private int BuscarQuantidadeDeTentativasDeEnvioParaAAcao(Guid messageUuid)
        {
            ChatbotActions chatBotAction = DbContext.ChatbotActions.GetFirstOrDefault(a => a.ExternalId == messageUuid);
            return chatBotAction.RetentativasResposta;
        }

        /// <summary>
        /// Marks every action sharing the external id as Error, without touching the retry count.
        /// </summary>
        private void UpdateChatBotAcaoStatusError(Guid messageUuid)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = "UPDATE BETHADBA.GECHATBOT_ACOES SET SITUACAO = ?  WHERE GUID_EXTERNO = ?"
            };
            manager.AddArgumentsValue("SITUACAO", (int)OnvioMessengerProcessingSituation.Error);
            manager.AddArgumentsValue("GUID_EXTERNO", messageUuid);
            DbContext.Connection.ExecuteCommand(manager);
        }

        /// <summary>
        /// The error row is tied only to the first action found for the external id, with the
        /// numeric status code at the start of the reason text. A missing action makes the Id read
        /// throw, which the status callback logs.
        /// </summary>
        private void InsertOrUpdateChatbotError(Guid messageUuid, int codeError)
        {
            ChatbotActions chatBotAction = DbContext.ChatbotActions.GetFirstOrDefault(a => a.ExternalId == messageUuid);
            ChatbotError chatBotError = new ChatbotError()
            {
                Id = chatBotAction.Id,
                ErrorDateTime = DateTime.Now,
                MessageReason = $"{codeError} - Favor entrar em contato com o suporte para que seja avaliado o motivo deste retorno."
            };
            DbContext.ChatbotError.InsertOrUpdate(chatBotError);
        }
        #endregion
    }
}
