/*
 * Moves queued chatbot rows from the Sybase database to the native ExportAction library.
 * TransferTable loads rows with a query supplied by the caller and chooses a path by table kind:
 * chatbot responses go through TransferToVenturaAPICallsTable and data-warehouse status updates
 * through TransferSituacaoVenturaAPICallsTable, and both use only the first row. For responses,
 * the stored body can be replaced by a freshly fetched token or by a JSON object rebuilt column by
 * column from stored values. A path that finds the native channel unavailable (status other than
 * 1), or whose native call returns false, reports AbortRequest.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento;
using atendimento.Transmissao.OnvioMessenger;
using atendimento.Transmissao.OnvioMessenger.DAO;
using Onvio.Transmissao.OnvioServiceMessengerAction.Eventos;
using Enums = atendimento.Enums;
namespace Onvio.Transmissao.OnvioServiceMessengerAction
{

    public class ChatbotActionTransfer
    {
        private const string DocumentInformationEndpoint = "api/br-document-notification/v1/document/information";
        /// <summary>
        /// Supplied by the caller. This class never opens or closes it.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase connection = null;
        private ActionDBDAO actionDBDAO = null;
        private ChatbotEventsDAO chatbotEventsDAO = null;
        /// <summary>
        /// Used only by SendRequest to build HTTP requests.
        /// </summary>
        private WebRequestFactory requestFactory = new WebRequestFactory();

        public ChatbotActionTransfer(ConexoesDBODBC.Sybase.MultiConexaoSybase conn)
        {
            connection = conn;
            actionDBDAO = new ActionDBDAO();
            chatbotEventsDAO = new ChatbotEventsDAO();
        }

        /// <summary>
        /// Returns Success without sending anything when the query yields no rows or the table kind
        /// is neither of the two handled cases. Exceptions from the query or from
        /// TransferToVenturaAPICallsTable reach the caller.
        /// </summary>
        public atendimento.Enums.GeneralReturns TransferTable(string sqlCommand, global::꽀.DadosTabelaServico tbEventsVenturaAPICalls)
        {
            atendimento.Enums.GeneralReturns result = Enums.GeneralReturns.Success;
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = sqlCommand,
                TableName = tbEventsVenturaAPICalls.NomeTabela()
            };

            using (System.Data.DataTable dt = connection.GetDataTable(odbm))
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first row of dt is read on either path, so any further rows are
                    // left for a later call.
                    switch (tbEventsVenturaAPICalls.Tabela())
                    {
                        case atendimento.Enums.TransferTables.ChatbotResposta:
                            result = TransferToVenturaAPICallsTable(dt);
                            break;
                        case Enums.TransferTables.ChatbotAtualizaSituacaoDW:
                            result = TransferSituacaoVenturaAPICallsTable(dt);
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses the body to send in this order: stored JSON, then a refreshed token object if
        /// one was obtained, then a rebuilt object if a method-type-2 row exists for the action.
        /// The later choice wins.
        /// </summary>
        private atendimento.Enums.GeneralReturns TransferToVenturaAPICallsTable(System.Data.DataTable dt)
        {
            JObject payload = null;
            // The refresh is attempted only when company service is enabled and the row has a
            // non-empty action name.
            if (IsCompanyService() && !string.IsNullOrEmpty(dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO].ToString()))
            {
                payload = RefreshAccessToken(dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO].ToString());
            }
            string json;
            atendimento.Enums.GeneralReturns result = Enums.GeneralReturns.Success;
            string action = dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO].ToString();
            if (payload != null)
            {
                json = payload.ToString();
            }
            else
            {
                json = dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_JSON].ToString();
            }
            string endpoint = dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ENDPOINT].ToString();
            string endpointVersion = dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_VERSAO].ToString();
            // int.Parse throws a FormatException on a non-numeric or empty method type, and the
            // exception reaches TransferTable's caller.
            int isPostMethod = int.Parse(dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_TIPO_METODO].ToString());

            // A match replaces any refreshed token body and forces the method type to 2.
            if (CheckIfExists(action))
            {
                json = CreateJSONFromDataBase(action);
                isPostMethod = 2;
            }

            // Status 1 is the only value treated as channel available. Otherwise the row is not
            // sent and AbortRequest is returned.
            if (ExportAction.GetComunicationStatus() == 1)
            {
                if (!ExportAction.SendMessageResponse(action, json, endpoint, endpointVersion, isPostMethod))
                    result = atendimento.Enums.GeneralReturns.AbortRequest;
            }
            else
            {
                result = atendimento.Enums.GeneralReturns.AbortRequest;
            }
            return result;
        }

        /// <summary>
        /// Reads the enabled column of the first row. The result is false when there are no rows or
        /// when the text does not parse as a bool; for example, "True" gives true but "1" gives
        /// false.
        /// </summary>
        private bool IsCompanyService()
        {
            System.Text.StringBuilder commandModel = new System.Text.StringBuilder();
            commandModel.Length = 0;
            commandModel.Append(SQLCommands.TB_COMPANYSERVICE_SELECT_ENABLED);
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = commandModel.ToString(),
                TableName = FieldsDAO.TB_COMPANYSERVICE_TABLE_NAME
            };

            using (System.Data.DataTable dt = connection.GetDataTable(odbm))
            {
                if (dt.Rows.Count > 0)
                {
                    if (!bool.TryParse(dt.Rows[0][FieldsDAO.TB_COMPANYSERVICE_COLUMN_ENABLED].ToString(), out bool isCompanyService))
                        isCompanyService = false;
                    return isCompanyService;
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern as IsCompanyService, applied to the is-from-OV column: false on no rows or
        /// on text that is not a bool.
        /// </summary>
        private bool CheckActionIsFromOV()
        {
            System.Text.StringBuilder commandModel = new System.Text.StringBuilder();
            commandModel.Length = 0;
            commandModel.Append(SQLCommands.TB_APIOV_COLUMNS_SELECT_IS_FROM_OV);
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = commandModel.ToString(),
                TableName = FieldsDAO.TB_COMPANYSERVICE_TABLE_NAME
            };
            using (System.Data.DataTable dt = connection.GetDataTable(odbm))
            {
                if (dt.Rows.Count > 0)
                {
                    if (!bool.TryParse(dt.Rows[0][FieldsDAO.TB_APIOV_COLUMNS_IS_FROM_OV].ToString(), out bool isFromOV))
                        isFromOV = false;
                    return isFromOV;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the request through the factory with the body and a token header, then sets a
        /// UTF-8 charset, a User-Agent made from several environment and service values, and the
        /// configured Accept-Language.
        /// </summary>
        public DataPayload SendRequest(string url, HttpRequest.EMethod method, string body = "", string token = "")
        {
            DataPayload results;
            HttpRequest request;
            HttpResponse response;
            HeaderToken headerToken = new HeaderToken(token);
            try
            {
                request = requestFactory.CreateRequest(url, body, method, headerToken);
                request.SetCharset(System.Text.Encoding.UTF8.BodyName);
                request.SetUserAgent(FieldsDAO.USER_AGENT_PREFIX + global::꽫.꽫꽈.꽀() + FieldsDAO.USER_AGENT_OS_SEPARATOR + Environment.OSVersion.ToString() + FieldsDAO.USER_AGENT_SEPARATOR + Environment.MachineName + FieldsDAO.USER_AGENT_SEPARATOR + ServiceSettings.Empresa.ToString() + FieldsDAO.USER_AGENT_SEPARATOR + ServiceSettings.Exe + FieldsDAO.USER_AGENT_SUFFIX);
                request.SetAcceptLanguage(atendimento.Properties.Settings.Default.AcceptLanguageResponse);
                // The body was already given to CreateRequest, so Send is called here with the
                // empty-string constant.
                response = request.Send(FieldsDAO.EMPTY_STRING);
                results = new DataPayload(true);
                results.setValue(response);
                // A reply counts as success only if its content contains the token column name as
                // text. Any other reply becomes a failed payload with the unrecognized-service
                // message.
                if (!response.GetContent().Contains(FieldsDAO.COLUMN_TOKEN))
                    results = new DataPayload(false, atendimento.Properties.Settings.Default.UnrecognizedServiceMsg);
            }
            catch (Exception ex)
            {
                // Every exception, including one from the factory, is turned into a failed payload
                // with the exception message appended. Nothing is thrown to the caller.
                results = new DataPayload(false, atendimento.Properties.Settings.Default.RequestPostFail + ex.Message);
            }


            return results;
        }

        /// <summary>
        /// Fetches a new token for an action from its stored webhook settings and writes it back.
        /// The result is the object {token: value}, or null when there are no settings or the
        /// request fails.
        /// </summary>
        private JObject RefreshAccessToken(string action)
        {
            string token;
            JObject result = null;
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager();
            odbm.CommandModel = SQLCommands.TB_APIOV_COLUMNS_SELECT_INFO_BY_ROUTINE_NAME;
            odbm.TableName = FieldsDAO.TB_APICALLS_VENTURA_TABLE_NAME;
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO, action);
            DataTable dt = connection.GetDataTable(odbm);
            // No returned row, or an empty webhook-info column, means no
            // refresh is done.
            if (dt.Rows.Count == 0 || string.IsNullOrEmpty(dt.Rows[0][FieldsDAO.TB_APIOV_COLUMNS_WEBHOOK_INFO].ToString()))
            {
                return result;
            }
            // The webhook-info column holds JSON with the keys ContainerID, UDSLongToken and
            // baseAddress, as mapped by WebHookInformation.
            WebHookInformation webHookInformation = JsonConvert.DeserializeObject<WebHookInformation>(dt.Rows[0][FieldsDAO.TB_APIOV_COLUMNS_WEBHOOK_INFO].ToString());
            DataPayload results = new DataPayload(false);
            // Sends a GET to base_address with the container-id prefix plus container_id as the
            // body and the long token in the header.
            results = SendRequest(webHookInformation.base_address, HttpRequest.EMethod.GET, FieldsDAO.CONTAINER_ID_PREFIX + webHookInformation.container_id, webHookInformation.access_token);
            if (results.RequestSucess())
            {
                JObject parsedResult = JObject.Parse(((HttpResponse)results.getValue()).GetContent().ToString());
                if (parsedResult != null)
                {
                    token = parsedResult[FieldsDAO.COLUMN_TOKEN].ToString();
                    result = new JObject()
                    {
                        { FieldsDAO.COLUMN_TOKEN, token }
                    };

                    // Passes the new token object and the action name to the update command, so
                    // the stored JSON for that action holds the new token.
                    ConexoesDBODBC.Util.ODBCManager odbm2 = new ConexoesDBODBC.Util.ODBCManager()
                    {
                        CommandModel = SQLCommands.TB_APIOV_COLUMNS_UPDATE_INFO_BY_ROUTINE_NAME
                    };
                    odbm2.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_JSON, result.ToString());
                    odbm2.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO, action);
                    connection.ExecuteCommand(odbm2);
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the native library to resend a chatbot action to the data warehouse, but only in
        /// data-center mode. Outside data-center mode it returns Success once the channel is
        /// available, without calling the library.
        /// </summary>
        private atendimento.Enums.GeneralReturns TransferSituacaoVenturaAPICallsTable(System.Data.DataTable dt)
        {
            try
            {
                atendimento.Enums.GeneralReturns result = Enums.GeneralReturns.Success;
                if (ExportAction.GetComunicationStatus() != 1)
                    return Enums.GeneralReturns.AbortRequest;

                if (global::꽀.EventLogServico.DataCenter)
                {
                    var guidTrack = dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_GUID_TRACK].ToString();
                    // The sync column works as a sent marker. For example, "0" leads to a resend,
                    // while "1" returns Success with no call. Text that is not a number throws and
                    // ends in the catch.
                    if (long.Parse(dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_SYNC_SUGAR_CRM].ToString()) != 0) return Enums.GeneralReturns.Success;
                    if (!ExportAction.ResendChatbotActionToDW(guidTrack))
                        result = atendimento.Enums.GeneralReturns.AbortRequest;
                }
                return result;
            }
            catch
            {
                // Every failure, including a parse error, is logged with the row's guid track, and
                // AbortRequest is returned.
                actionDBDAO.SetLogDB(FieldsDAO.LOG_RESEND_DW_FAILURE + dt.Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_GUID_TRACK].ToString(),
                                 1,
                                 0,
                                 atendimento.Enums.SolutionCodes.None);


                return Enums.GeneralReturns.AbortRequest;
            }
        }

        /// <summary>
        /// Returns true whenever the count query yields at least one row for the action with method
        /// type 2.
        /// </summary>
        private bool CheckIfExists(string action)
        {
            ConexoesDBODBC.Util.ODBCManager odbm;
            odbm = new ConexoesDBODBC.Util.ODBCManager();
            odbm.CommandModel = SQLCommands.TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL_COUNT_BY_GUIDTRACK;
            odbm.TableName = FieldsDAO.TB_APICALLS_VENTURA_TABLE_NAME;
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO, action);
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_PARAM_TIPO_METODO, 2);
            return connection.GetDataTable(odbm).Rows.Count > 0;
        }

        /// <summary>
        /// Rebuilds a request body in three lookups. First it takes the guid track of the action's
        /// method-type-2 row, then it reads every value row stored under that guid, then it maps
        /// each row's column id to a column code. For example, a row with column id 7 whose code is
        /// "cpf" and whose stored JSON is {"cpf":"123"} adds "cpf":"123". If the stored JSON lacks
        /// that key, it adds "cpf":"" instead.
        /// </summary>
        private string CreateJSONFromDataBase(string action)
        {
            ConexoesDBODBC.Util.ODBCManager odbm;

            odbm = new ConexoesDBODBC.Util.ODBCManager();
            odbm.CommandModel = SQLCommands.TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL;
            odbm.TableName = FieldsDAO.TB_APICALLS_VENTURA_TABLE_NAME;
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_COLUMN_ACAO, action);
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_PARAM_TIPO_METODO, 2);
            // Rows[0] throws when the query returns no row.
            string result = connection.GetDataTable(odbm).Rows[0][FieldsDAO.TB_APICALLS_VENTURA_COLUMN_GUID_TRACK].ToString();
            odbm = new ConexoesDBODBC.Util.ODBCManager();
            odbm.CommandModel = SQLCommands.TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL_BY_GUIDTRACK;
            odbm.TableName = FieldsDAO.TB_APICALLS_VENTURA_TABLE_NAME;
            odbm.AddArgumentsValue(FieldsDAO.TB_APICALLS_VENTURA_ACTION_ID, result);

            DataTable dt = connection.GetDataTable(odbm);
            JObject json = new JObject();
            foreach (DataRow dr in dt.Rows)
            {
                long columnid = long.Parse(dr[FieldsDAO.NAME_REQUEST_COLUMN_COLUMN_ID].ToString());
                string value = dr[FieldsDAO.TB_APICALLS_VENTURA_COLUMN_JSON].ToString();

                DataTable dc;
                odbm = new ConexoesDBODBC.Util.ODBCManager();
                odbm.CommandModel = SQLCommands.TB_APICALLS_VENTURA_COLUMN_CONSULT_BY_REQUEST_COLUMN;
                odbm.TableName = FieldsDAO.TB_REQUEST_COLUMN_TABLENAME;
                odbm.AddArgumentsValue(FieldsDAO.SQL_ID, columnid);
                dc = connection.GetDataTable(odbm);
                // Two value rows whose ids map to the same column code make JObject.Add throw an
                // ArgumentException for the duplicate key.
                string columnName = dc.Rows[0][FieldsDAO.TB_REQUEST_COLUMN_COLUMN_CODE].ToString();

                // Each stored value must be a JSON object; otherwise JObject.Parse throws and the
                // whole transfer fails.
                JObject resultFromDataBase = JObject.Parse(value);

                if (resultFromDataBase.ContainsKey(columnName))
                    json.Add(columnName, resultFromDataBase.GetValue(columnName));
                else
                    json.Add(columnName, FieldsDAO.EMPTY_STRING);
            }

            return json.ToString();
        }

        /// <summary>
        /// Maps the webhook settings JSON stored per action to the field names that
        /// RefreshAccessToken reads.
        /// </summary>
        public class WebHookInformation
        {
            private string _containerId;
            private string _udsToken;
            private string _baseAddress;

            [JsonProperty("ContainerID")]
            public string container_id
            {
                get { return _containerId; }
                set { _containerId = value; }
            }

            [JsonProperty("UDSLongToken")]
            public string access_token
            {
                get { return _udsToken; }
                set { _udsToken = value; }
            }

            [JsonProperty("baseAddress")]
            public string base_address
            {
                get { return _baseAddress; }
                set { _baseAddress = value; }
            }
        }
    }
}
