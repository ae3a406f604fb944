/*
 * Runs authenticated HTTP calls against the remote API and turns each reply into a GeneralReturns
 * value or a numeric ProcessGested code. Every sending path (the private Executar, JsonPost,
 * DtoPost and Enviar) checks ExecutionThrottle for dangerous actions, authenticates through
 * Processo, sends the request and then branches on the status code. On success the reply body is
 * parsed into ids on the current MethodParameters. A 401 invalidates the token and recurses, a 503
 * recurses through SazonalLimit, and other statuses go to CheckServerResponse for a code and
 * message. State is shared through MethodParameters (ids, messages, failure counters),
 * gUnauthorizedCount and TimelineState, and the public Executar entry points wait in
 * Start_Processo while a login is pending.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using atendimento.Enums;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using TorreTro.Control;
using TorreTro.Core;
using TorreTro.Dtos;
using TorreTro.Methods;
using TorreTro.Resources;

namespace TorreTro.Atendimento
{
    /// <summary>
    /// Relies on MethodsBase for ParamsMethods, _DefaultParams, _Variables, GeneralReturn and the
    /// IMethodsContext members. Every request path reads and writes the MethodParameters object
    /// returned by _ParamsMethods.
    /// </summary>
    public class AtendimentoOnvioMethods : MethodsBase
    {
        /// <summary>
        /// Milliseconds that SazonalLimit sleeps before each ServiceUnavailable retry, so three
        /// retries add about six seconds of waiting.
        /// </summary>
        private const int SLEEP_RESEND_METHOD = 2000;
        /// <summary>
        /// Highest counter value at which SazonalLimit still allows a retry. With 3, a request is
        /// sent at most four times in a row on ServiceUnavailable before the caller gives up.
        /// </summary>
        private const int LIMIT_RESEND = 3;
        /// <summary>
        /// Seconds returned by CalculateNextExecutionIn415 for any try count outside 1 to 4.
        /// </summary>
        private const int SLEEP_RESEND_LIMIT_TIME = 300;
        /// <summary>
        /// Number of InternalServerError rescheduling rounds that CheckServerResponse allows for
        /// payroll actions with timelines enabled; the fifth failure is final.
        /// </summary>
        private const int LIMIT_RESEND_503 = 4;
        /// <summary>
        /// Delay in seconds for the first rescheduled try. The next three constants give 300, 900
        /// and 3600 seconds for tries two to four.
        /// </summary>
        private const int INTERVAL_RESEND_503 = 60;
        private const int INTERVAL_RESEND_503_SECOND = 300;
        private const int INTERVAL_RESEND_503_THIRD = 900;
        private const int INTERVAL_RESEND_503_LAST = 3600;
        /// <summary>
        /// Raw 429 status, cast to HttpStatusCode wherever replies are compared.
        /// </summary>
        private const int STATUS_CODE_TOO_MANY_REQUESTS = 429;
        /// <summary>
        /// Counter shared by SazonalLimit and every request path. It rises by one per
        /// ServiceUnavailable retry and is put back to zero when a request ends with any result but
        /// the exhausted-retry one.
        /// </summary>
        private int gUnauthorizedCount;
        /// <summary>
        /// Stop signal checked while waiting for login and before each Unauthorized retry.
        /// StopControl() is dereferenced without a null check, so it has to be assigned before
        /// Start_Processo or any 401 handling runs.
        /// </summary>
        private ServiceStopControl gStopControl;
        protected int _UnauthorizedCount() => gUnauthorizedCount;
        protected void _UnauthorizedCount(int value) => gUnauthorizedCount = value;
        public ServiceStopControl StopControl() => gStopControl;
        public void StopControl(ServiceStopControl value) => gStopControl = value;
        public AtendimentoOnvioMethods()
        {
            _UnauthorizedCount(0);
        }
        /// <summary>
        /// Casts the base class parameters to MethodParameters. A null ParamsMethods passes through
        /// as null; an object of another type throws InvalidCastException.
        /// </summary>
        protected MethodParameters _ParamsMethods() => (MethodParameters)ParamsMethods;
        /// <summary>
        /// Checks authentication by running a full request. The incoming text goes into the JSON
        /// body slot with XML as the format, and no Start_Processo wait happens first. xmlReturn is
        /// set to RequestOk whatever the outcome; the real result is the returned GeneralReturns.
        /// </summary>
        protected override GeneralReturns Check_Authentication(string parameters, out string messageReturn, out XmlReturns xmlReturn)
        {
            xmlReturn = XmlReturns.RequestOk;
            return Executar(parameters, out messageReturn, Variables.String_Empty(), Variables.AppXml());
        }
        /// <summary>
        /// Authenticates with the current parameters. On success Content() holds the
        /// AuthenticationInfo that the request paths cast and use for the token and host.
        /// </summary>
        public ProcessGested Processo()
        {
            return Authenticate(_ParamsMethods());
        }
        /// <summary>
        /// Convenience form that discards the reply text.
        /// </summary>
        public GeneralReturns Executar(string parameters = "", string optionalParameters = "application/xml")
        {
            string messageReturn;
            return Executar(out messageReturn, parameters, optionalParameters);
        }
        /// <summary>
        /// Waits for any pending login, marks the execution group Started, then runs the shared
        /// private overload with an empty JSON body and the given query parameters and format.
        /// </summary>
        public GeneralReturns Executar(out string messageReturn, string parameters = "", string optionalParameters = "application/xml")
        {
            Start_Processo();
            // Start_Processo also returns when a stop is requested. The status is set and the
            // request is sent either way.
            _DefaultParams().ExecutionGroupStatus(ExecutionGroupStatus.Started);
            return Executar(Variables.String_Empty(), out messageReturn, parameters, optionalParameters);
        }
        /// <summary>
        /// JSON variant with the same wait and status change. Here the text goes into the body slot
        /// and the query parameters are empty.
        /// </summary>
        public GeneralReturns ExecutarJson(out string messageReturn, string jsonParameters = "", string optionalParameters = "application/json")
        {
            Start_Processo();
            _DefaultParams().ExecutionGroupStatus(ExecutionGroupStatus.Started);
            return Executar(jsonParameters, out messageReturn, Variables.String_Empty(), optionalParameters);
        }
        /// <summary>
        /// Core request path. It returns RateLimitExceeded early when a dangerous action is
        /// throttled, authenticates, sends through RequestOnvio to the main API base and maps the
        /// status to a GeneralReturns, storing ids from created resources on the parameters.
        /// Unauthorized and ServiceUnavailable recurse into this same overload, so the final result
        /// is that of the last attempt.
        /// </summary>
        private GeneralReturns Executar(string jsonParameters, out string messageReturn, string parameters = "", string optionalParameters = "application/xml")
        {
            GeneralReturns vReturn;
            ProcessGested vProcessGested;
            string _processNameComplement = Variables.ActionsByMethods();
            ContabilWarningCode vWarningCode = ContabilWarningCode.None;
            messageReturn = Variables.String_Empty();
            bool executeDangerousTask;
            AuthenticationInfo vAuthentication;
            HttpResult vSendResult;

            // A null parameter object or a null Action makes this false, which turns off all
            // throttle handling for the call.
            executeDangerousTask = ((IMethodParameters)_ParamsMethods())?.Action()?.ExecuteDangerousTask() == true;
            // A throttled dangerous action never reaches the network; only the limit message is
            // published.
            if (executeDangerousTask && !ExecutionThrottle.CanRun())
            {
                base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                return GeneralReturns.RateLimitExceeded;
            }

            // Only the log prefix changes for JSON; the request itself uses optionalParameters as
            // given.
            if (optionalParameters == Variables.AppJson())
                _processNameComplement = Variables.ActionsByMethodsTypeJson();

            vReturn = GeneralReturns.Error;
            vProcessGested = Processo();

            // If authentication fails with code 0 the result stays Error; a non-zero code is
            // mapped instead at the end.
            if (vProcessGested.AllOk())
            {
                Auth.EMethod vMethod = _ParamsMethods().Method();
                vAuthentication = (AuthenticationInfo)vProcessGested.Content();

                // The verb comes from the parameters, and both jsonParameters and parameters are
                // handed on. RequestOnvio decides which one serves as body or query.
                vProcessGested = RequestOnvio(ApiHosts.UrlBaseApi, vMethod, vAuthentication, Resource(vMethod), jsonParameters, parameters, optionalParameters);

                if (vProcessGested.AllOk())
                {
                    // AllOk here only means a reply arrived; the status code still decides the
                    // outcome.
                    vSendResult = (HttpResult)vProcessGested.Content();
                    messageReturn = vSendResult.TheResult();

                    // Recorded for every reply, including error statuses.
                    _ParamsMethods().ResourceLastCreated(ContextoResource(vSendResult));

                    // A 429 counts toward the throttle only for dangerous actions. For other
                    // actions it falls to the switch default and CheckServerResponse.
                    if (vSendResult.StatusCode() == (HttpStatusCode)STATUS_CODE_TOO_MANY_REQUESTS & executeDangerousTask)
                    {
                        ExecutionThrottle.RegisterLimitHit();
                        base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                        vReturn = GeneralReturns.RateLimitExceeded;
                    }
                    else
                    {
                        // Any non-429 reply clears the throttle's failure tally, even an error
                        // status.
                        if (executeDangerousTask)
                        {
                            ExecutionThrottle.ResetFailures();
                        }

                        switch (vSendResult.StatusCode())
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                            case HttpStatusCode.Accepted:
                            case HttpStatusCode.NoContent:

                                vReturn = GeneralReturns.Success;

                                // An insert success logs the company code, the body and the
                                // created location. Other action types log only the update
                                // location, and an empty reply logs the unknown marker instead.
                                if (((IMethodParameters)_ParamsMethods()).ActionType() == ActionType.Insert)
                                {
                                    base._Variables().PublishPerformance(_processNameComplement + Variables.CompanyCod() + jsonParameters + Variables.CreateInTable() + (String.IsNullOrEmpty(messageReturn) ? Variables.UnknowString() : Variables.HostUri() + messageReturn), 1);
                                }
                                else
                                {
                                    base._Variables().PublishPerformance(Variables.UpdateInTable() + (String.IsNullOrEmpty(messageReturn) ? Variables.UnknowString() : Variables.HostUri() + messageReturn), 1);
                                }

                                // Body parsing runs only for inserts whose ReturnBodyType is not
                                // None. When HasPriorElement is true, only
                                // SimpleDtoWithIdAndDeletePathAndWarningMessage is parsed; for
                                // example, a prior-element insert with SimpleDtoWithIdAndHateos
                                // keeps its existing ids.
                                if (_ParamsMethods() != null && ((IMethodParameters)_ParamsMethods()).ActionType() == ActionType.Insert && !(_ParamsMethods().HasPriorElement() && ((IMethodParameters)_ParamsMethods()).Action().ReturnBodyType() != ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage) && ((IMethodParameters)_ParamsMethods()).Action().ReturnBodyType() != ReturnBodyType.None)
                                {
                                    // A deserialization failure gives a not-ok ProcessGested and
                                    // is published there. The status stays Success and no ids
                                    // change.
                                    var _process = Deserializar(messageReturn, optionalParameters);
                                    if (_process.AllOk())
                                    {
                                        if (_process.Content() is ParamsOnvioPay)
                                        {
                                            ParamsOnvioPay pojo = (ParamsOnvioPay)_process.Content();

                                            // Ids are taken from the reply only for a first
                                            // element. A prior element keeps the ids already set
                                            // and uses the reply only for the warning code below.
                                            if (!_ParamsMethods().HasPriorElement())
                                            {
                                                // new Guid throws FormatException for text that is
                                                // not a Guid, and that exception leaves this method.
                                                _ParamsMethods().ResourceId(new Guid(((ParamsOnvioPayWithId)pojo).id));
                                                _ParamsMethods().ResourceIdTwo(pojo.buscaSecundariaId);
                                            }

                                            // This break leaves the status-code switch, not the
                                            // if. Reply types without a warning message therefore
                                            // skip the warning handling and go straight to the
                                            // timeline check.
                                            if (((IMethodParameters)_ParamsMethods()).Action().ReturnBodyType() != ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                                            {
                                                break;
                                            }

                                            // The two limit codes downgrade the outcome to
                                            // Warning. A custom-search match stores
                                            // PreidCustomSearch as RuntimeId, and every other code
                                            // stays Success.
                                            vWarningCode = ContextosContabil.Parse(pojo.warningCode);
                                            switch (vWarningCode)
                                            {
                                                case ContabilWarningCode.ContapfsaldoGreaterOrEqualToLimit:
                                                case ContabilWarningCode.ContactLimitOfAccountantExceeded:
                                                    vReturn = GeneralReturns.Warning;
                                                    break;
                                                case ContabilWarningCode.ContactFoundByCustomSearch:
                                                    // PreidCustomSearch must be Guid text; otherwise
                                                    // FormatException leaves the method.
                                                    _ParamsMethods().RuntimeId(new Guid(pojo.PreidCustomSearch));
                                                    vReturn = GeneralReturns.Success;
                                                    break;
                                                default:
                                                    vReturn = GeneralReturns.Success;
                                                    break;
                                            }

                                            // A Warning writes a timeline entry holding the code's
                                            // description for this destination, using the current
                                            // database and parameters.
                                            if (vReturn == GeneralReturns.Warning)
                                            {
                                                Timeline vTimeline = new Timeline();
                                                vTimeline.Database(((IMethodsContext)this).Database());

                                                vTimeline.MethodParams = _ParamsMethods();

                                                vTimeline.AddWarningTimeline(DestinationType.AtendimentoOnvio, WarningType.GeneratedFromWarningCode, false, ContextosContabil.GetDescription(vWarningCode), false);
                                            }
                                        }
                                        else if (_process.Content() is ParamsOnvioPayWithIdAndHateos)
                                        {
                                            // The HATEOAS reply is tested before
                                            // ParamsOnvioPayWithId, so it is taken when both type
                                            // tests match. It supplies the main id plus the id of
                                            // the first item in value; an empty or null value list
                                            // throws.
                                            _ParamsMethods().ResourceId(new Guid(((ParamsOnvioPayWithId)(ParamsOnvioPayWithIdAndHateos)_process.Content()).id));
                                            _ParamsMethods().ResourceUniqueId(((ParamsOnvioPayWithIdAndHateos)_process.Content()).value[0].id);
                                        }
                                        else if (_process.Content() is ParamsOnvioPayWithId)
                                        {
                                            _ParamsMethods().ResourceId(new Guid(((ParamsOnvioPayWithId)_process.Content()).id));
                                        }
                                        else if (_process.Content() is DtoWithPathToDelete)
                                        {
                                            // A delete-path reply is passed whole to
                                            // ResourceIdTwo.
                                            _ParamsMethods().ResourceIdTwo((DtoWithPathToDelete)_process.Content());
                                        }
                                    }
                                }
                                break;
                            case HttpStatusCode.Unauthorized:
                                // The token is invalidated and the context is flagged as waiting
                                // for login before any retry. CleanCredentials decides whether
                                // another attempt is made for this host.
                                vAuthentication.Invalidate();
                                ((IMethodsContext)this).WaitingLogin(true);

                                if (!StopControl().StopRequested() && CleanCredentials(vAuthentication.Host()))
                                {
                                    // The retry re-enters the private overload, so it
                                    // authenticates through Processo but does not wait in
                                    // Start_Processo. The chain ends when a stop is requested,
                                    // CleanCredentials returns false, or a non-401 status arrives.
                                    vReturn = Executar(jsonParameters, out messageReturn, parameters, optionalParameters);
                                }
                                else
                                {
                                    // A refused retry reports the invalid-credentials text and
                                    // detail through the parameters.
                                    vReturn = GeneralReturns.AbortRequest;
                                    ((IMethodParameters)_ParamsMethods()).MessageReturn(Variables.InvalidCredentials());
                                    ((IMethodParameters)_ParamsMethods()).ValidationReturn(Variables.InvalidCredentialsDetail());
                                }
                                break;

                            case HttpStatusCode.ServiceUnavailable:
                                // SazonalLimit sleeps and counts. The counter moves 0→1, 1→2 and
                                // 2→3 on the retries; on the fourth consecutive 503 it resets to 0
                                // and returns false.
                                if (SazonalLimit())
                                {
                                    vReturn = Executar(jsonParameters, out messageReturn, parameters, optionalParameters);
                                }
                                else
                                {
                                    // This is the one result that skips the counter reset below;
                                    // SazonalLimit has already set the counter to zero.
                                    vReturn = GeneralReturns.AbortRequestDontVerifyRetry;
                                    base._Variables().PublishPerformance(Variables.GrossRequisitionAttempts() + _processNameComplement + Variables.CompanyCod() + jsonParameters + Variables.ReturnResult() + messageReturn, 1);
                                }
                                break;

                            case HttpStatusCode.BadRequest:
                                // CheckServerResponse sets the numeric code and the messages, and
                                // FromCode maps that code to GeneralReturns with Error as
                                // fallback. BadRequest and the default case are handled the same
                                // way.
                                CheckServerResponse(vProcessGested, vSendResult, vAuthentication);
                                vReturn = GeneralReturnsConverter.FromCode(vProcessGested.Code(), GeneralReturns.Error);
                                base._Variables().PublishPerformance(_processNameComplement + Variables.CompanyCod() + jsonParameters + Variables.ReturnResult() + messageReturn, 1);
                                break;
                            default:
                                CheckServerResponse(vProcessGested, vSendResult, vAuthentication);
                                vReturn = GeneralReturnsConverter.FromCode(vProcessGested.Code(), GeneralReturns.Error);
                                base._Variables().PublishPerformance(_processNameComplement + Variables.CompanyCod() + jsonParameters + Variables.ReturnResult() + messageReturn, 1);
                                break;
                        }
                    }

                    // The pending-timeline flag is shared through TimelineState; the first success
                    // clears it and publishes a notice.
                    if (vReturn == GeneralReturns.Success && PendingTimelines())
                    {
                        PendingTimelines(false);
                        base._Variables().PublishPerformance(Variables.MessageRemovedTimelines(), 1);
                    }

                    // Every other outcome, including errors and warnings, puts the 503 counter
                    // back to zero.
                    if (vReturn != GeneralReturns.AbortRequestDontVerifyRetry)
                    {
                        _UnauthorizedCount(0);
                    }
                }
                else
                {
                    // Transport-level failures without an HTTP reply are mapped from the message
                    // text by GeneralReturn.
                    vReturn = GeneralReturn(vProcessGested.MessageReturn());
                }
            }
            else if (vProcessGested.Code() != 0)
            {
                vReturn = GeneralReturnsConverter.FromCode(vProcessGested.Code(), GeneralReturns.Error);
            }

            return vReturn;
        }
        /// <summary>
        /// Returns the path that ResourcePath builds from the current parameters; it is virtual, so
        /// a derived class can supply another path.
        /// </summary>
        public virtual string Resource(Auth.EMethod method)
        {
            return ((IMethodsContext)this).ResourcePath(_ParamsMethods());
        }
        /// <summary>
        /// Query text built by QueryResource from the current parameters.
        /// </summary>
        public virtual string ResourceQuery()
        {
            return QueryResource(_ParamsMethods());
        }
        /// <summary>
        /// Reads the publication flag from the first row of its table. bool.TryParse accepts only
        /// true or false text in any letter case, so a stored "1", an empty value, DBNull (whose
        /// ToString is empty) or no rows all give false. Database exceptions are not caught here.
        /// </summary>
        private bool ReadPublicationFlag()
        {
            StringBuilder vQuery = new StringBuilder();
            vQuery.Length = 0;
            vQuery.Append(Variables.QueryPublicationFlag());
            ODBCManager vOdbcManager = new ODBCManager() { CommandModel = vQuery.ToString(), TableName = Variables.TableWebOnvio() };
            using (DataTable vTable = ((IMethodsContext)this).Database().GetDataTable(vOdbcManager, false))
            {
                if (vTable.Rows.Count > 0)
                {
                    bool vValue;
                    if (!bool.TryParse(vTable.Rows[0][Variables.ColumnPublicationFlag()].ToString(), out vValue))
                    {
                        vValue = false;
                    }
                    return vValue;
                }
                return false;
            }
        }
        /// <summary>
        /// Same pattern as the publication flag, for the service flag column. Only the first row is
        /// read, any unparsable value or empty result gives false, and database exceptions reach
        /// the caller.
        /// </summary>
        public bool ReadServiceFlag()
        {
            StringBuilder vQuery = new StringBuilder();
            vQuery.Length = 0;
            vQuery.Append(Variables.QueryServiceFlag());
            ODBCManager vOdbcManager = new ODBCManager() { CommandModel = vQuery.ToString(), TableName = Variables.TableWebOnvio() };
            using (DataTable vTable = ((IMethodsContext)this).Database().GetDataTable(vOdbcManager, false))
            {
                if (vTable.Rows.Count > 0)
                {
                    bool vValue;
                    if (!bool.TryParse(vTable.Rows[0][Variables.ColumnServiceFlag()].ToString(), out vValue))
                    {
                        vValue = false;
                    }
                    return vValue;
                }
                return false;
            }
        }
        /// <summary>
        /// Unlike the other two readers, this one returns false when the column is absent. It also
        /// catches every exception, publishing it and returning false, so a table without the
        /// column is not treated as an error.
        /// </summary>
        public bool ReadOptionalFlag()
        {
            try
            {
                StringBuilder vQuery = new StringBuilder();
                vQuery.Length = 0;
                vQuery.Append(Variables.QueryOptionalFlag());
                ODBCManager vOdbcManager = new ODBCManager() { CommandModel = vQuery.ToString(), TableName = Variables.TableWebOnvio() };
                using (DataTable vTable = ((IMethodsContext)this).Database().GetDataTable(vOdbcManager, false))
                {
                    if (vTable.Rows.Count > 0 && vTable.Columns.Contains(Variables.ColumnOptionalFlag()))
                    {
                        bool vValue;
                        if (!bool.TryParse(vTable.Rows[0][Variables.ColumnOptionalFlag()].ToString(), out vValue))
                        {
                            vValue = false;
                        }
                        return vValue;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                base._Variables()?.PublishPerformance(Variables.OptionalFlagError() + exc.Message, 1);
                return false;
            }
        }
        /// <summary>
        /// Chooses the reply DTO from the action's ReturnBodyType: delete-path types map to
        /// ParamsOnvioPay and HATEOAS to ParamsOnvioPayWithIdAndHateos. Publication groups get
        /// PublicationReturn or DtoWithPathToDelete, and everything else gets ParamsOnvioPayWithId.
        /// Any exception becomes a not-ok result whose message holds the error and the raw content,
        /// which is also published.
        /// </summary>
        protected virtual ProcessGested Deserializar(string content, string returnFormat = "application/xml")
        {
            ProcessGested vResult;

            try
            {
                vResult = new ProcessGested();

                switch (ParamsMethods.Action().ReturnBodyType())
                {
                    case ReturnBodyType.SimpleDtoWithIdAndDeletePath:
                    case ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage:
                        vResult.ProcessGestedContent(Deserializar<ParamsOnvioPay>(content, returnFormat, false));
                        break;
                    case ReturnBodyType.SimpleDtoWithIdAndHateos:
                        vResult.ProcessGestedContent(Deserializar<ParamsOnvioPayWithIdAndHateos>(content, returnFormat, false));
                        break;
                    default:
                        if (ParamsMethods.Action().ExecutionGroup() == ExecutionGroup.OnvioPublication || ParamsMethods.Action().ExecutionGroup() == ExecutionGroup.OnvioMessengerPublication)
                        {
                            // PublicationReturn is used only for the two document transfer tables
                            // and only while the publication flag reads false, which adds a
                            // database query per call. Publication replies are also given an XML
                            // header when parsed as XML.
                            if ((ParamsMethods.Action().TransferTable() == TransferTables.PublicacaoDocumentsOnvioDranenex || ((IMethodParameters)_ParamsMethods()).Action().TransferTable() == TransferTables.PublicacaoExternaDocumentsOnvioDranenex) && !ReadPublicationFlag())
                            {
                                vResult.ProcessGestedContent(Deserializar<PublicationReturn>(content, returnFormat, true));
                                break;
                            }
                            vResult.ProcessGestedContent(Deserializar<DtoWithPathToDelete>(content, returnFormat, true));
                        }
                        else
                        {
                            vResult.ProcessGestedContent(Deserializar<ParamsOnvioPayWithId>(content, returnFormat, false));
                        }
                        break;
                }

                // An unrecognised format gives null content yet AllOk true. The type tests in
                // Executar then match nothing and no ids change.
                vResult.SetAllOk(true);
            }
            catch (Exception exc)
            {
                vResult = new ProcessGested(false, exc.Message + Variables.Pojo() + content);
                base._Variables().PublishPerformance(vResult.MessageReturn(), 1);
            }

            return vResult;
        }
        /// <summary>
        /// The format string is compared exactly against Variables.AppXml and AppJson, and anything
        /// else returns null. The XML header is prepended only when requested and when the text
        /// does not already start with the header prefix.
        /// </summary>
        protected object Deserializar<T>(string content, string returnFormat, bool addXmlHeader = false)
        {
            object result = null;

            if (returnFormat == Variables.AppXml())
            {
                string vContent = content;
                if (addXmlHeader && !vContent.StartsWith(Variables.XmlHeaderStart()))
                {
                    vContent = Variables.XmlHeader() + vContent;
                }

                XmlSerializer oXml = new XmlSerializer(typeof(T));

                // The text is read through a StringReader, so no byte encoding is involved and
                // the declared encoding in the header does not change how it is read.
                result = (T)oXml.Deserialize(new StringReader(vContent));
            }
            else if (returnFormat == Variables.AppJson())
            {
                // JSON content goes straight to Json.NET; addXmlHeader has no effect on this
                // branch.
                result = JsonConvert.DeserializeObject<T>(content);
            }
            else
            {
                result = null;
            }

            return result;
        }
        /// <summary>
        /// Sends a body to the main API base plus resource, with an Authorization header built from
        /// TokenPrefix and the access token. It returns a ProcessGested whose Code carries the
        /// outcome: 1 for Created, -127 when throttled, -2 for refused credentials or Conflict, -3
        /// after exhausted 503 retries, otherwise whatever CheckServerResponse sets. Only 201
        /// counts as success here; a 200 goes through CheckServerResponse.
        /// </summary>
        public ProcessGested JsonPost(
            string postData, string contentType, string resource, int shouldVerifyIfResourceWasCreated,
            string forceIdValue = "", string methodVerb = "POST")
        {
            bool executeDangerousTask;
            StringBuilder logBuilder;
            ProcessGested returnProcess;
            HttpResult vPostReturn;
            AuthenticationInfo vAuthentication;

            executeDangerousTask = ((IMethodParameters)_ParamsMethods())?.Action()?.ExecuteDangerousTask() == true;
            if (executeDangerousTask && !ExecutionThrottle.CanRun())
            {
                base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                ProcessGested vLimitedProcess = new ProcessGested(false);
                // -127 is the throttling code in every ProcessGested path of this class.
                vLimitedProcess.SetCode(-127);
                return vLimitedProcess;
            }
            logBuilder = new StringBuilder();
            returnProcess = Processo();
            // If authentication fails, nothing below runs and the ProcessGested from Processo is
            // returned as is.
            if (returnProcess.AllOk())
            {
                vAuthentication = (AuthenticationInfo)returnProcess.Content();
                Auth auth = new Auth(String.Concat(ApiHosts.UrlBaseApi, resource));
                auth.AddHeaderPair(Variables.AUTHORIZATION(), string.Format(Variables.FormatTypeAccessToken(), Variables.TokenPrefix(), vAuthentication.AccessToken()));
                auth.Headers(DefaultHeaders.Create());
                auth.AcceptEncoding(Encoding.UTF8.BodyName);
                auth.Headers().Add(Request_Headers(vAuthentication));

                // contentType appears only in this log text.
                logBuilder.Length = 0;
                logBuilder.Append(Variables.LogPostVerification() + contentType + Variables.LogPostVerification2() + Environment.NewLine);
                logBuilder.Append(Variables.LogPostVerification3() + Environment.NewLine + Environment.NewLine);

                vPostReturn = auth.SendPostData(postData, logBuilder.ToString(), Variables.String_Empty(), forceIdValue, methodVerb);
                // Same throttle rule as in Executar: a 429 counts only for dangerous actions, and
                // other callers see it through CheckServerResponse.
                if (vPostReturn.StatusCode() == (HttpStatusCode)STATUS_CODE_TOO_MANY_REQUESTS & executeDangerousTask)
                {
                    ExecutionThrottle.RegisterLimitHit();
                    base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                    returnProcess.SetCode(-127);
                }
                else
                {
                    if (executeDangerousTask)
                    {
                        ExecutionThrottle.ResetFailures();
                    }

                    switch (vPostReturn.StatusCode())
                    {
                        case HttpStatusCode.Created:
                            returnProcess.SetCode(1);
                            // Only a flag value of exactly 1 parses the DtoCreated body and stores
                            // resource.id as ResourceId. A non-Guid id throws FormatException out
                            // of this method.
                            if (shouldVerifyIfResourceWasCreated == 1)
                            {
                                DtoCreated vCreated = JsonConvert.DeserializeObject<DtoCreated>(vPostReturn.TheResult());
                                returnProcess.ProcessGestedContent(vCreated);

                                _ParamsMethods().ResourceId(new Guid(vCreated.resource.id));
                            }
                            break;
                        case HttpStatusCode.Unauthorized:
                            vAuthentication.Invalidate();
                            ((IMethodsContext)this).WaitingLogin(true);

                            if (!StopControl().StopRequested() && CleanCredentials(vAuthentication.Host()))
                            {
                                // The recursion repeats the whole post, including the throttle
                                // check and authentication.
                                returnProcess = JsonPost(postData, contentType, resource, shouldVerifyIfResourceWasCreated, forceIdValue, methodVerb);
                            }
                            else
                            {
                                returnProcess.SetCode(-2);

                                ((IMethodParameters)_ParamsMethods()).MessageReturn(Variables.InvalidCredentials());
                                ((IMethodParameters)_ParamsMethods()).ValidationReturn(Variables.InvalidCredentialsDetail());
                            }
                            break;

                        // Conflict is handled here without CheckServerResponse, so the -105/-107
                        // distinction does not apply on this path.
                        case HttpStatusCode.Conflict:
                            base._Variables().PublishPerformance(Variables.ConflictMessage(), 1);
                            returnProcess.SetCode(-2);
                            break;

                        case HttpStatusCode.ServiceUnavailable:
                            if (SazonalLimit())
                            {
                                returnProcess = JsonPost(postData, contentType, resource, shouldVerifyIfResourceWasCreated, forceIdValue, methodVerb);
                            }
                            else
                            {
                                // SazonalLimit has already reset the counter; -3 is the code that
                                // skips the reset below.
                                returnProcess.SetCode(-3);
                                base._Variables().PublishPerformance(Variables.SazonalMessage() + vPostReturn.TheResult(), 1);
                            }
                            break;

                        default:
                            CheckServerResponse(returnProcess, vPostReturn, vAuthentication);
                            returnProcess.SetCode(returnProcess.Code());
                            break;
                    }
                }

                // Any outcome except -3 puts the 503 counter back to zero.
                if (returnProcess.Code() != -3)
                {
                    _UnauthorizedCount(0);
                }
            }

            return returnProcess;
        }
        /// <summary>
        /// Gate for ServiceUnavailable retries. With the count below LIMIT_RESEND it increments the
        /// count, sleeps SLEEP_RESEND_METHOD ms on the calling thread and returns true; otherwise
        /// it resets the count to zero and returns false. Counts 0, 1 and 2 allow retries and count
        /// 3 refuses, so four 503 replies in a row end the chain.
        /// </summary>
        protected bool SazonalLimit()
        {
            bool result = _UnauthorizedCount() < LIMIT_RESEND;

            if (result)
            {
                int vCount = _UnauthorizedCount();
                _UnauthorizedCount(vCount + 1);
                Thread.Sleep(SLEEP_RESEND_METHOD);
                return result;
            }

            _UnauthorizedCount(0);

            return result;
        }
        /// <summary>
        /// Forwards with no extra headers, which selects the RequestOnvio branch.
        /// </summary>
        public ProcessGested DtoPost(string resource, string postData, Auth.EMethod methodVerb = Auth.EMethod.POST)
        {
            return DtoPost(resource, postData, methodVerb, null);
        }
        /// <summary>
        /// Sends to the action API base. With extra headers the request is built by hand through
        /// AuthPost; without them it goes through RequestOnvio. The returned ProcessGested holds
        /// the HttpResult, and AllOk reflects the final status: true for 200, 201, 202 and 204,
        /// false after throttling or CheckServerResponse.
        /// </summary>
        public ProcessGested DtoPost(string resource, string postData, Auth.EMethod methodVerb, WebHeaderCollection headerCollection)
        {
            bool executeDangerousTask;
            ProcessGested returnProcess;
            HttpResult postReturn;
            AuthenticationInfo vAuthentication;

            executeDangerousTask = ((IMethodParameters)_ParamsMethods())?.Action()?.ExecuteDangerousTask() == true;
            if (executeDangerousTask && !ExecutionThrottle.CanRun())
            {
                base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                ProcessGested vLimitedProcess = new ProcessGested(false);
                vLimitedProcess.SetCode(-127);
                return vLimitedProcess;
            }

            returnProcess = Processo();
            if (returnProcess.AllOk())
            {
                vAuthentication = (AuthenticationInfo)returnProcess.Content();
                if (headerCollection != null)
                {
                    AuthPost auth = new AuthPost();
                    // AuthWithPostData receives the action API base, the resource, the verb and
                    // the access token. Content type, accept, body, encoding, user agent and all
                    // header sets are then configured on the returned Auth.
                    Auth vAuth = auth.AuthWithPostData(ApiHosts.UrlBaseApiAcao, resource, methodVerb, vAuthentication.AccessToken());

                    vAuth.ContentType(Variables.AppJson());
                    vAuth.Accept(Variables.AppJson());
                    vAuth.PostData(postData);
                    vAuth.AcceptEncoding(Encoding.UTF8.BodyName);
                    vAuth.Headers(DefaultHeaders.Create());
                    vAuth.UserAgent(Variables.UserAgent());
                    vAuth.Headers().Add(Request_Headers(vAuthentication));
                    vAuth.Headers().Add(headerCollection);
                    postReturn = vAuth.SendData(Variables.String_Empty());
                    // A hand-built send is always wrapped as ok so that the shared status handling
                    // below runs for it.
                    returnProcess = new ProcessGested(true);
                    returnProcess.ProcessGestedContent(postReturn);
                }
                else
                {
                    returnProcess = RequestOnvio(ApiHosts.UrlBaseApiAcao, methodVerb, vAuthentication, resource, postData, Variables.String_Empty(), Variables.AppJson());
                }

                // A RequestOnvio failure without a reply skips all status handling and the counter
                // reset.
                if (returnProcess.AllOk())
                {
                    postReturn = (HttpResult)returnProcess.Content();
                    // As in the other paths, a 429 is counted and marked -127 only for dangerous
                    // actions.
                    if (postReturn.StatusCode() == (HttpStatusCode)STATUS_CODE_TOO_MANY_REQUESTS & executeDangerousTask)
                    {
                        ExecutionThrottle.RegisterLimitHit();
                        base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                        returnProcess.SetCode(-127);
                        returnProcess.SetAllOk(false);
                    }
                    else
                    {
                        if (executeDangerousTask)
                        {
                            ExecutionThrottle.ResetFailures();
                        }

                        switch (postReturn.StatusCode())
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                            case HttpStatusCode.Accepted:
                            case HttpStatusCode.NoContent:
                                // Success sets no Code; callers read AllOk and the HttpResult
                                // content.
                                returnProcess.SetAllOk(true);
                                break;
                            case HttpStatusCode.Unauthorized:
                                vAuthentication.Invalidate();
                                ((IMethodsContext)this).WaitingLogin(true);

                                if (!StopControl().StopRequested() && CleanCredentials(vAuthentication.Host()))
                                {
                                    // The recursion keeps the same extra headers, so the retry
                                    // takes the same branch.
                                    returnProcess = DtoPost(resource, postData, methodVerb, headerCollection);
                                }
                                else
                                {
                                    returnProcess.SetCode(-2);
                                    ((IMethodParameters)_ParamsMethods()).MessageReturn(Variables.InvalidCredentials());
                                    ((IMethodParameters)_ParamsMethods()).ValidationReturn(Variables.InvalidCredentialsDetail());
                                }
                                break;

                            case HttpStatusCode.ServiceUnavailable:
                                if (SazonalLimit())
                                {
                                    returnProcess = DtoPost(resource, postData, methodVerb, headerCollection);
                                }
                                else
                                {
                                    returnProcess.SetCode(-3);
                                    base._Variables().PublishPerformance(Variables.SazonalMessage() + postReturn.TheResult(), 1);
                                }
                                break;

                            default:
                                // CheckServerResponse marks the result not ok and sets its code.
                                CheckServerResponse(returnProcess, postReturn, vAuthentication);
                                break;
                        }
                    }

                    if (returnProcess.Code() != -3)
                    {
                        _UnauthorizedCount(0);
                    }
                }
            }

            return returnProcess;
        }
        /// <summary>
        /// Turns an error reply into a numeric code and a message on the parameters. It first marks
        /// the result not ok, then parses the body as ProccessLog JSON to fill MessageReturn, then
        /// picks a code by status. The 500, 429, 404 and 409 cases can set specific negative codes,
        /// and any reply no case claims gets -1 plus ExecutionGroupStatus.WithError; several
        /// branches also set DisposeConnection(true).
        /// </summary>
        protected virtual void CheckServerResponse(ProcessGested processGested, HttpResult httpResult, AuthenticationInfo authentication)
        {
            bool haveProcess = false;

            processGested.SetAllOk(false);
            try
            {
                string strToCheck;

                try
                {
                    // The parsed log is kept on the parameters because the 404 and 409 branches
                    // below read its Informations.
                    _ParamsMethods().Proccess(JsonConvert.DeserializeObject<ProccessLog>(httpResult.TheResult()));

                    // The first non-empty information message is used.
                    foreach (ProccessLog.Information vInformation in _ParamsMethods().Proccess().Journey.Informations)
                    {
                        if (!string.IsNullOrEmpty(vInformation.Message))
                        {
                            ((IMethodParameters)_ParamsMethods()).MessageReturn(vInformation.Message);
                            break;
                        }
                    }

                    // The fallbacks apply only while MessageReturn is empty, so a message already
                    // on the parameters is kept when the log has no information message.
                    if (string.IsNullOrEmpty(((IMethodParameters)_ParamsMethods()).MessageReturn()))
                    {
                        if (!string.IsNullOrEmpty(_ParamsMethods().Proccess().Journey.MessageType))
                        {
                            ((IMethodParameters)_ParamsMethods()).MessageReturn(_ParamsMethods().Proccess().Journey.MessageType);
                        }
                        else
                        {
                            ((IMethodParameters)_ParamsMethods()).MessageReturn(httpResult.TheResult());
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any parse or read failure here, including a null log or a null Journey,
                    // leaves a fresh log whose MessageType holds the default text plus the
                    // exception message.
                    _ParamsMethods().Proccess(new ProccessLog());
                    _ParamsMethods().Proccess().Journey = new ProccessLog.JourneyData();
                    _ParamsMethods().Proccess().Journey.MessageType = Variables.TextoDefault() + exc.Message;

                    ((IMethodParameters)_ParamsMethods()).MessageReturn(_ParamsMethods().Proccess().Journey.MessageType);
                }

                switch (httpResult.StatusCode())
                {
                    // A bad gateway only requests disposal of the connection; with no code claimed
                    // it ends as -1.
                    case HttpStatusCode.BadGateway:
                        _ParamsMethods().DisposeConnection(true);
                        break;

                    case HttpStatusCode.InternalServerError:
                        // Payroll actions whose company has timelines enabled are rescheduled
                        // instead of failed. MarkAsFailedInserted counts tries: 0→1 schedules in
                        // 60 s, then 300, 900 and 3600 s. When the count reaches 5 the failure is
                        // final, the connection is disposed and the code falls back to -1.
                        if (DealWith415())
                        {
                            MethodParameters vMethodParameters = _ParamsMethods();
                            int intFailedInserted = vMethodParameters.MarkAsFailedInserted();
                            vMethodParameters.MarkAsFailedInserted(intFailedInserted + 1);

                            if (_ParamsMethods().MarkAsFailedInserted() <= LIMIT_RESEND_503)
                            {
                                int seconds = CalculateNextExecutionIn415(_ParamsMethods().MarkAsFailedInserted());

                                _ParamsMethods().NextExecution(DateTime.Now.AddSeconds(seconds));
                                // The scheduled time is also passed to DatasetForSql. -9 is set
                                // only on this rescheduling branch.
                                _ParamsMethods().DatasetForSql(_ParamsMethods().NextExecution().Value);

                                base._Variables().PublishPerformance(string.Format(Variables.UnProcessablelHappened(), _ParamsMethods().MarkAsFailedInserted(), LIMIT_RESEND_503, seconds), 1);

                                processGested.SetCode(-9);
                                haveProcess = true;
                            }
                            else
                            {
                                base._Variables().PublishPerformance(string.Format(Variables.UnprocessablelFinallyFailed(), LIMIT_RESEND_503), 1);
                                _ParamsMethods().DisposeConnection(true);
                            }
                        }
                        else
                        {
                            // Other 500 replies dispose the connection. Publication actions get
                            // -126; the rest end as -1.
                            if (((IMethodParameters)_ParamsMethods()).Action().ExecutionGroup() == ExecutionGroup.OnvioPublication)
                            {
                                processGested.SetCode(-126);
                                haveProcess = true;
                            }
                            _ParamsMethods().DisposeConnection(true);
                        }
                        break;
                    case (HttpStatusCode)STATUS_CODE_TOO_MANY_REQUESTS:
                        // Only request sources 2 and 5 get -128 and the many-requests message;
                        // other sources end as -1.
                        if (DealWith429())
                        {
                            processGested.SetCode(-128);
                            _ParamsMethods().DisposeConnection(true);
                            ((IMethodParameters)_ParamsMethods()).MessageReturn(Variables.MessageTooManyRequestsAttemptsOnvioApi());
                            haveProcess = true;
                        }
                        break;
                    case HttpStatusCode.NotFound:
                        // Publication actions return at once with -125, skipping the final
                        // fallback, so WithError is not set for them.
                        if (((IMethodParameters)_ParamsMethods()).Action().ExecutionGroup() == ExecutionGroup.OnvioPublication)
                        {
                            processGested.SetCode(-125);
                            _ParamsMethods().DisposeConnection(true);
                            return;
                        }

                        // For a first element the log's Typo values decide, checked entry by
                        // entry: a resource-not-found type gives -102 and a route-not-found type
                        // gives -103. If none matches, the break leaves the switch and the result
                        // becomes -1; with a prior element the reply is always -104.
                        if (!_ParamsMethods().HasPriorElement())
                        {
                            foreach (ProccessLog.Information vEntry in _ParamsMethods().Proccess().Journey.Informations)
                            {
                                strToCheck = vEntry.Typo;

                                if (!string.IsNullOrEmpty(strToCheck))
                                {
                                    if (strToCheck.Equals(Variables.NotFoundResourceType().ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        processGested.SetCode(-102);
                                        haveProcess = true;
                                        break;
                                    }
                                    if (strToCheck.Equals(Variables.NotFoundRouteType().ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        processGested.SetCode(-103);
                                        haveProcess = true;
                                        break;
                                    }
                                }
                            }
                            break;
                        }

                        processGested.SetCode(-104);
                        haveProcess = true;
                        break;
                    case HttpStatusCode.Conflict:
                        // A first element always gets a conflict code: -105, or -107 when any
                        // entry's Typo matches the mutex routine type. With a prior element
                        // nothing is claimed and the result is -1.
                        if (!_ParamsMethods().HasPriorElement())
                        {
                            processGested.SetCode(-105);
                            haveProcess = true;

                            foreach (ProccessLog.Information vEntry in _ParamsMethods().Proccess().Journey.Informations)
                            {
                                strToCheck = vEntry.Typo;
                                if (!string.IsNullOrEmpty(strToCheck) && strToCheck.Equals(Variables.MutexRoutineType().ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    processGested.SetCode(-107);
                                    break;
                                }
                            }
                        }
                        break;
                }

                // Fallback for every status not claimed above, including 400 and success codes
                // that reach this method.
                if (!haveProcess)
                {
                    processGested.SetCode(-1);
                    _DefaultParams().ExecutionGroupStatus(ExecutionGroupStatus.WithError);
                }
            }
            catch (Exception exc)
            {
                // Errors in the status handling are published and end as -1; WithError is not set
                // on this path.
                base._Variables().PublishPerformance(Variables.ExecutionError() + exc.Message, 1);
                processGested.SetCode(-1);
            }
        }
        /// <summary>
        /// JSON entry point like ExecutarJson, with the format fixed to AppJson and the reply text
        /// discarded.
        /// </summary>
        public GeneralReturns Execute(string jsonParameters)
        {
            Start_Processo();
            _DefaultParams().ExecutionGroupStatus(ExecutionGroupStatus.Started);
            string messageReturn;
            return Executar(jsonParameters, out messageReturn, Variables.String_Empty(), Variables.AppJson());
        }
        /// <summary>
        /// Sends a caller-built RequestData to the main API base. On 200, 201, 202 or 204 the
        /// result is ok with code 1 and the HttpResult as content. Throttling gives -127, refused
        /// credentials -2 and exhausted 503 retries -3, while other statuses go through
        /// CheckServerResponse. Each final outcome except refused credentials is published through
        /// LogRequest.
        /// </summary>
        public ProcessGested Enviar(RequestData request)
        {
            bool executeDangerousTask;
            ProcessGested processGested;
            AuthenticationInfo vAuthentication;
            HttpResult vHttpResult;

            executeDangerousTask = ((IMethodParameters)_ParamsMethods())?.Action()?.ExecuteDangerousTask() == true;
            if (executeDangerousTask && !ExecutionThrottle.CanRun())
            {
                base._Variables().PublishPerformance(ExecutionThrottle.LimitMessage(), 1);
                ProcessGested vLimitedProcess = new ProcessGested(false);
                vLimitedProcess.SetCode(-127);
                return vLimitedProcess;
            }

            processGested = Processo();

            if (processGested.AllOk())
            {
                vAuthentication = (AuthenticationInfo)processGested.Content();
                processGested = RequestOnvio(ApiHosts.UrlBaseApi, request.Method(), vAuthentication, request.Resource(), request.Body(), request.Parameters(), request.Format());

                if (processGested.AllOk())
                {
                    vHttpResult = (HttpResult)processGested.Content();
                    // Stored for every reply before the status is checked.
                    _ParamsMethods().ResourceLastCreated(ContextoResource(vHttpResult));

                    // As in the other paths, a 429 is counted and marked -127 only for dangerous
                    // actions.
                    if (vHttpResult.StatusCode() == (HttpStatusCode)STATUS_CODE_TOO_MANY_REQUESTS & executeDangerousTask)
                    {
                        ExecutionThrottle.RegisterLimitHit();
                        LogRequest(request, vHttpResult, ExecutionThrottle.LimitMessage());
                        processGested.SetAllOk(false);
                        processGested.SetCode(-127);
                    }
                    else
                    {
                        if (executeDangerousTask)
                        {
                            ExecutionThrottle.ResetFailures();
                        }

                        switch (vHttpResult.StatusCode())
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                            case HttpStatusCode.Accepted:
                            case HttpStatusCode.NoContent:
                                processGested.SetAllOk(true);
                                processGested.ProcessGestedContent(vHttpResult);
                                processGested.SetCode(1);
                                LogRequest(request, vHttpResult, Variables.RequestSucceeded());
                                break;
                            case HttpStatusCode.Unauthorized:
                                vAuthentication.Invalidate();
                                ((IMethodsContext)this).WaitingLogin(true);

                                if (!StopControl().StopRequested() && CleanCredentials(vAuthentication.Host()))
                                {
                                    // The retry runs the whole method again, including the
                                    // throttle check and authentication.
                                    processGested = Enviar(request);
                                }
                                else
                                {
                                    processGested.SetAllOk(false);
                                    processGested.SetCode(-2);
                                    ((IMethodParameters)_ParamsMethods()).MessageReturn(Variables.InvalidCredentials());
                                    ((IMethodParameters)_ParamsMethods()).ValidationReturn(Variables.InvalidCredentialsDetail());
                                }
                                break;

                            case HttpStatusCode.ServiceUnavailable:
                                if (SazonalLimit())
                                {
                                    processGested = Enviar(request);
                                }
                                else
                                {
                                    processGested.SetAllOk(false);
                                    processGested.SetCode(-3);
                                    LogRequest(request, vHttpResult, Variables.RequestUnavailable());
                                }
                                break;

                            default:
                                CheckServerResponse(processGested, vHttpResult, vAuthentication);
                                LogRequest(request, vHttpResult, Variables.RequestFailed());
                                break;
                        }
                    }

                    // Unlike Executar, the timeline flag is cleared on any ok result, which here
                    // means one of the four success codes.
                    if (processGested.AllOk() && PendingTimelines())
                    {
                        PendingTimelines(false);
                        base._Variables().PublishPerformance(Variables.MessageRemovedTimelines(), 1);
                    }

                    if (processGested.Code() != -3)
                    {
                        _UnauthorizedCount(0);
                    }
                }
                else
                {
                    // Without an HTTP reply, the message is mapped through GeneralReturn and the
                    // enum value is stored as the numeric code.
                    processGested.SetCode((long)GeneralReturn(processGested.MessageReturn()));
                }
            }

            return processGested;
        }
        /// <summary>
        /// Builds a multi-line log entry: the optional message, then method, resource, parameters
        /// and format, the body only for POST and PUT, then the status, reply text and URI. The
        /// entry is published through PublishPerformance.
        /// </summary>
        protected void LogRequest(RequestData request, HttpResult httpResult, string message = "")
        {
            StringBuilder logBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(message))
            {
                logBuilder.Length = 0;
                logBuilder.Append(message + Environment.NewLine);
            }
            else
            {
                logBuilder.Length = 0;
            }

            logBuilder.Append(Variables.LogRequestMethod() + request.Method().ToString() + Environment.NewLine);
            logBuilder.Append(Variables.LogRequestResource() + request.Resource() + Environment.NewLine);
            logBuilder.Append(Variables.LogRequestParameters() + request.Parameters() + Environment.NewLine);
            logBuilder.Append(Variables.LogRequestFormat() + request.Format() + Environment.NewLine);

            if (request.Method() == Auth.EMethod.POST || request.Method() == Auth.EMethod.PUT)
            {
                logBuilder.Append(Variables.LogRequestBody() + request.Body() + Environment.NewLine);
            }

            logBuilder.Append(Variables.LogStatusCode() + httpResult.StatusCode().ToString() + Environment.NewLine);
            logBuilder.Append(Variables.LogResult() + httpResult.TheResult() + Environment.NewLine);
            logBuilder.Append(Variables.LogUri() + httpResult.Uri() + Environment.NewLine);

            base._Variables().PublishPerformance(logBuilder.ToString(), 1);
        }
        /// <summary>
        /// Blocks the calling thread while the context reports it is waiting for login. During a
        /// login in progress it polls once a second for 11 to 30 seconds and leaves early on a stop
        /// or when the login ends; otherwise it sleeps 5 s. The outer loop repeats until
        /// WaitingLogin turns false or a stop is requested.
        /// </summary>
        public override void Start_Processo()
        {
            while (((IMethodsContext)this).WaitingLogin())
            {
                if (_DefaultParams() != null)
                {
                    // The group status is updated only when default parameters exist.
                    _DefaultParams().ExecutionGroupStatus(ExecutionGroupStatus.WaitingLogin);
                }

                if (((IMethodsContext)this).LoginInProgress())
                {
                    // Random.Next(10, 30) yields 10 to 29 and the loop runs vWait + 1 times; for
                    // example, a draw of 10 gives up to 11 one-second sleeps.
                    for (int vWait = new Random().Next(10, 30), vSecond = 0; vSecond <= vWait; vSecond++)
                    {
                        Thread.Sleep(1000);
                        if (StopControl().StopRequested() || !((IMethodsContext)this).LoginInProgress())
                        {
                            break;
                        }
                    }
                }
                else
                {
                    Thread.Sleep(5000);
                }

                // A stop ends the wait; it is written to ServiceLog only when logging is enabled.
                if (StopControl().StopRequested())
                {
                    if (ServiceLog.Enabled)
                        ServiceLog.Write(string.Concat(Variables.StopRequestedPrefix(), StopControl().Description(), Variables.StopRequestedSuffix()), Thread.CurrentThread.Name, Variables.StopRequestedOrigin(), Variables.String_Empty(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
                    return;
                }
            }
        }
        /// <summary>
        /// Authenticates with the credentials stored on the parameters rather than with the
        /// parameter object itself; overridable.
        /// </summary>
        protected virtual AuthenticationInfo CurrentAuthentication()
        {
            return Authenticate(_ParamsMethods().Credentials());
        }
        /// <summary>
        /// The flag is shared through TimelineState; Executar and Enviar clear it on a success.
        /// </summary>
        protected bool PendingTimelines()
        {
            return TimelineState.Pending();
        }
        protected void PendingTimelines(bool value)
        {
            TimelineState.Pending(value);
        }
        /// <summary>
        /// True only for payroll actions whose company has timelines enabled; CheckServerResponse
        /// uses it for InternalServerError replies.
        /// </summary>
        private bool DealWith415()
        {
            if (IsPayroll() && IsTimelineEnabled())
            {
                return true;
            }
            return false;
        }
        private bool IsPayroll()
        {
            return ((IMethodParameters)_ParamsMethods()).Action().ExecutionGroup() == ExecutionGroup.OnvioPayroll;
        }
        /// <summary>
        /// Compares the parameters' RequestSource with 2 and 5; the values come from the parameters
        /// and are not interpreted here.
        /// </summary>
        private bool DealWith429()
        {
            return _ParamsMethods().RequestSource() == 2 || _ParamsMethods().RequestSource() == 5;
        }
        /// <summary>
        /// Builds a Timeline on the current database and asks it about the parameters' company, so
        /// each call runs a new check.
        /// </summary>
        private bool IsTimelineEnabled()
        {
            Timeline vTimeline = new Timeline(((IMethodsContext)this).Database());
            return vTimeline.IsEnabled(((IMethodParameters)_ParamsMethods()).Company());
        }
        /// <summary>
        /// Maps a try count to a delay in seconds: 1→60, 2→300, 3→900, 4→3600, anything else 300.
        /// CheckServerResponse calls it only with counts up to LIMIT_RESEND_503.
        /// </summary>
        private int CalculateNextExecutionIn415(int tryCount)
        {
            int vReturn;
            switch (tryCount)
            {
                case 1:
                    vReturn = INTERVAL_RESEND_503;
                    break;

                case 2:
                    vReturn = INTERVAL_RESEND_503_SECOND;
                    break;

                case 3:
                    vReturn = INTERVAL_RESEND_503_THIRD;
                    break;

                case 4:
                    vReturn = INTERVAL_RESEND_503_LAST;
                    break;

                default:
                    vReturn = SLEEP_RESEND_LIMIT_TIME;
                    break;
            }
            return vReturn;
        }
        /// <summary>
        /// Mutable request description read by Enviar and LogRequest. Fields start null, and the
        /// method starts at the enum's zero value, until set; Enviar reads them without checks.
        /// </summary>
        public class RequestData
        {
            private string gResource;
            private string gBody;
            private string gParameters;
            private string gFormat;
            private Auth.EMethod gMethod;
            public string Resource() => gResource;
            public void Resource(string value) => gResource = value;
            public string Body() => gBody;
            public void Body(string value) => gBody = value;
            public string Parameters() => gParameters;
            public void Parameters(string value) => gParameters = value;
            public string Format() => gFormat;
            public void Format(string value) => gFormat = value;
            public Auth.EMethod Method() => gMethod;
            public void Method(Auth.EMethod value) => gMethod = value;
        }
    }
}
