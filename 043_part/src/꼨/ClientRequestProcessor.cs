/*
 * Handles client requests in two stages. ProcessMessage takes a JSON document and either inserts a
 * request row linked to a client code found from the first eight characters of a document number,
 * or, when a row with the same request key already exists, passes that key to ReopenRequest.
 * ProcessPendingRequests later reads request rows and sends each to ProcessRequest, which resolves
 * the company id, fetches content from the remote API for the row's key, stores that content and
 * then updates or inserts the row's name and value for the company. A row is stamped with the
 * current time only when ProcessRequest returns true. Most errors are logged and swallowed, so
 * both entry points usually return normally.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using 꼻;
using 꽀;
using 꽫;
using 꽷;

namespace 꼨
{
    public class ClientRequestProcessor
    {
        /// <summary>
        /// Wraps the key between two fixed fragments; FetchRemoteData passes the result to the API
        /// call.
        /// </summary>
        public static string BuildRequestUrl(string key)
        {
            return a.gv.꼦꽄() + key + a.gv.꼦꼵();
        }
        private string FindClientCode(string documentNumber, MultiConexaoSybase connection)
        {
            // Null, blank or shorter-than-8 input returns null without a query. Otherwise only the
            // first eight characters of the trimmed value are matched, so 12345678000190 and
            // 12345678000270 both look up 12345678, and the first returned row decides the code.
            if (string.IsNullOrWhiteSpace(documentNumber) || documentNumber.Trim().Length < 8)
            {
                return null;
            }
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꾐(),
                TableName = a.gv.꽦꾀()
            };
            command.AddArgumentsValue(a.gv.꽇(), documentNumber.Trim().Substring(0, 8));
            using (DataTable dataTable = connection.GetDataTable(command, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    return dataTable.Rows[0][a.gv.꼨꽣()].ToString();
                }
            }
            return null;
        }
        public void ProcessMessage(string json, MultiConexaoSybase connection, ref bool processed)
        {
            StringBuilder sql = new StringBuilder();
            processed = false;
            try
            {
                꽇.DocumentoAvaliacao message = JsonConvert.DeserializeObject<꽇.DocumentoAvaliacao>(json);
                // A new key is inserted; a known key goes to ReopenRequest instead, so a repeated
                // message does not add a second row.
                if (!this.RequestExists(message.꼳꾊.꽯꼲, connection))
                {
                    string clientCode = this.FindClientCode(message.꼳꾊.꽯꽷, connection);
                    // Without a client code nothing is inserted: the document number and request
                    // key are logged and the method returns.
                    if (string.IsNullOrEmpty(clientCode))
                    {
                        EventLogServico.IncluirLog(a.gv.꼦꽪() + message.꼳꾊.꽯꽷 + a.gv.꼦꼰() + message.꼳꾊.꽯꼲, Thread.CurrentThread.Name, a.gv.꼦꾃(), a.gv.꼣(), connection);
                        return;
                    }
                    sql.Length = 0;
                    sql.Append(a.gv.꼦꽩());
                    sql.Append(a.gv.꽫꽯());
                    ODBCManager command = new ODBCManager
                    {
                        CommandModel = sql.ToString(),
                        TableName = a.gv.꼦꽋()
                    };
                    command.AddArgumentsValue(a.gv.꼦꼠(), message.꼳꾊.꽯꼲);
                    command.AddArgumentsValue(a.gv.꽫꾓(), message.꼳꾊.꽯꽒);
                    command.AddArgumentsValue(a.gv.꽫꾏(), clientCode);
                    command.AddArgumentsValue(a.gv.꼦꽍(), message.꼳꾊.꽯꽇);
                    command.AddArgumentsValue(a.gv.꽼꽸(), message.꼳꾊.꽯꽋);
                    command.AddArgumentsValue(a.gv.꽵꾖(), message.꼳꾊.꽯꾅);
                    command.AddArgumentsValue(a.gv.꼦꼴(), message.꼳꾊.꽯꾈);
                    connection.ExecuteCommand(command, false);
                    // The last-run date is refreshed only after a successful insert, not on the
                    // reopen path or after a failure.
                    new RegistroUltimaExecucao().AtualizarData(DateTime.Now, connection);
                    return;
                }
                this.ReopenRequest(message.꼳꾊.꽯꼲, connection);
            }
            catch (Exception ex)
            {
                // Deserialization and database errors are logged here and not rethrown, so the
                // caller sees no exception for a failed message.
                EventLogServico.IncluirLog(a.gv.꼦꽗() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꽮(), a.gv.꼣(), connection);
            }
        }
        private void ReopenRequest(string requestKey, MultiConexaoSybase connection)
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꽣(),
                TableName = a.gv.꼦꽋()
            };
            command.AddArgumentsValue(a.gv.꼦꼠(), requestKey);
            connection.ExecuteCommand(command, false);
        }
        private bool RequestExists(string requestKey, MultiConexaoSybase connection)
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꽃(),
                TableName = a.gv.꼦꽋()
            };
            command.AddArgumentsValue(a.gv.꼦꼠(), requestKey);
            using (DataTable dataTable = connection.GetDataTable(command, false))
            {
                // Any matching row counts as existing; the row contents are not read.
                return dataTable.Rows.Count > 0;
            }
        }
        private string FetchRemoteData(string key, ClienteRestIntegracaoBase api, MultiConexaoSybase connection)
        {
            try
            {
                ContaIntegracao credentials = api.꽫();
                // When the object from the first call or its 꾈() result is null, the key is logged
                // and null is returned before any request is sent.
                if (credentials == null || credentials.꾈() == null)
                {
                    EventLogServico.IncluirLog(a.gv.꼦꽦() + key, Thread.CurrentThread.Name, a.gv.꼦꽎(), a.gv.꼣(), connection);
                    return null;
                }
                꽀.RespostaRestServico response = api.꽀(global::꽫.GarveLiaApi.UrlGarveLia, RequisicaoRestServico.EMethod.GET, credentials, BuildRequestUrl(key), a.gv.꽵(), a.gv.꽵(), a.gv.꽋꽽()).Dados() as 꽀.RespostaRestServico;
                // Only an OK status yields content; a null response or any other status falls
                // through to return null without logging.
                if (response != null && response.GetStatusCode() == HttpStatusCode.OK)
                {
                    return response.GetConteudo();
                }
            }
            catch (Exception ex)
            {
                // This log call passes no connection, unlike the one above, and the method then
                // returns null.
                EventLogServico.IncluirLog(a.gv.꼦꽼() + key + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꽵(), a.gv.꼣(), null);
            }
            return null;
        }
        private long FindCompanyId(string clientCode, MultiConexaoSybase connection)
        {
            try
            {
                // Unlike the lookup in AccountPlanMessageProcessor, the client code goes in as an
                // argument and the value is converted directly with Convert.ToInt64; no row or any
                // error gives 0, which ProcessRequest treats as not found.
                ODBCManager command = new ODBCManager
                {
                    CommandModel = a.gv.꼦꼹(),
                    TableName = a.gv.꽦꾀()
                };
                command.AddArgumentsValue(a.gv.꼨꽣(), clientCode);
                using (DataTable dataTable = connection.GetDataTable(command, false))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        return Convert.ToInt64(dataTable.Rows[0][a.gv.꽷()]);
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼦꼺() + ex.Message + a.gv.꼦꼥() + clientCode, Thread.CurrentThread.Name, a.gv.꼦꼦(), a.gv.꼣(), connection);
            }
            return 0L;
        }
        public static string BuildUpdateClientDataSql()
        {
            // The numbers 3 and 1 go into the text as the characters 3 and 1 between fixed
            // fragments, so every call returns the same string.
            return a.gv.꼦꽆() + 3 .ToString() + a.gv.꼦꽏() + 1 .ToString();
        }
        public static string BuildInsertClientDataSql()
        {
            // Built the same way, with 1 and then 3 placed between three fixed fragments.
            return a.gv.꼦꾑() + 1 .ToString() + a.gv.꼦꼱() + 3 .ToString() + a.gv.꼦꾊();
        }
        private void SaveClientData(long companyId, string name, string value, string key, MultiConexaoSybase connection)
        {
            try
            {
                // One timestamp is taken so the update and any fallback insert store the same
                // time.
                DateTime now = DateTime.Now;
                ODBCManager command = new ODBCManager
                {
                    CommandModel = BuildUpdateClientDataSql(),
                    TableName = a.gv.꼦꽟()
                };
                string parameterName = a.gv.꽵꾖();
                object argumentValue;
                // A null value is sent as DBNull.Value.
                if ((argumentValue = value) == null)
                {
                    argumentValue = DBNull.Value;
                }
                command.AddArgumentsValue(parameterName, argumentValue);
                command.AddArgumentsValue(a.gv.꼦꽌(), now);
                command.AddArgumentsValue(a.gv.꽷(), companyId);
                // When the update reports 0, the row is created through InsertClientData; name is
                // used only on that insert path.
                if (connection.ExecuteCommand(command, false) == 0)
                {
                    this.InsertClientData(companyId, name, value, key, now, connection);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so ProcessRequest still returns true after a
                // failed save here.
                EventLogServico.IncluirLog(a.gv.꼦꼫() + companyId + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꽤(), a.gv.꼣(), connection);
            }
        }
        private void InsertClientData(long companyId, string name, string value, string key, DateTime date, MultiConexaoSybase connection)
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = BuildInsertClientDataSql(),
                TableName = a.gv.꼦꽟()
            };
            command.AddArgumentsValue(a.gv.꽷(), companyId);
            // name is passed as received, while value and key below become DBNull.Value when null.
            command.AddArgumentsValue(a.gv.꽼꽸(), name);
            string valueParameterName = a.gv.꽵꾖();
            object valueArgument;
            if ((valueArgument = value) == null)
            {
                valueArgument = DBNull.Value;
            }
            command.AddArgumentsValue(valueParameterName, valueArgument);
            string keyParameterName = a.gv.꼦꼴();
            object keyArgument;
            if ((keyArgument = key) == null)
            {
                keyArgument = DBNull.Value;
            }
            command.AddArgumentsValue(keyParameterName, keyArgument);
            // The same date fills two columns, so a new row starts with equal values in both.
            command.AddArgumentsValue(a.gv.꼦꾂(), date);
            command.AddArgumentsValue(a.gv.꼦꽌(), date);
            command.AddArgumentsValue(a.gv.꼨꼸(), a.gv.꽎꾋());
            connection.ExecuteCommand(command, false);
        }
        private void SaveRemoteData(long requestId, long companyId, string key, string content, MultiConexaoSybase connection)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(a.gv.꼦꽖());
                sql.Append(a.gv.꼦꾔());
                ODBCManager command = new ODBCManager
                {
                    CommandModel = sql.ToString(),
                    TableName = a.gv.꽵꽅()
                };
                command.AddArgumentsValue(a.gv.꼦꽢(), requestId);
                command.AddArgumentsValue(a.gv.꽷(), companyId);
                command.AddArgumentsValue(a.gv.꼦꼴(), key);
                command.AddArgumentsValue(a.gv.꽵꾁(), content);
                connection.ExecuteCommand(command, false);
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼦꾋() + companyId.ToString() + a.gv.꼦꽐() + key + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꼾(), a.gv.꼣(), connection);
                // The rethrow lets ProcessRequest's catch log again and return false, so the
                // request is not stamped and SaveClientData is skipped.
                throw;
            }
        }
        public GeneralReturns ProcessPendingRequests(MultiConexaoSybase connection, ClienteRestIntegracaoBase api, Func<bool> shouldStop = null)
        {
            try
            {
                ODBCManager command = new ODBCManager
                {
                    CommandModel = a.gv.꼦꼩(),
                    TableName = a.gv.꼦꽋()
                };
                using (DataTable requests = connection.GetDataTable(command, false))
                {
                    // Rows are handed to Percorrer together with shouldStop; for each row the
                    // lambda receives, it runs ProcessRequest and stamps that row by id when the
                    // call returns true.
                    꼻.ProcessadorApuracaoCbs.Percorrer<DataRow>(requests.Rows.Cast<DataRow>(), shouldStop, delegate (DataRow row)
                    {
                        // DBNull name and value become null here; SaveClientData and
                        // InsertClientData turn them back into DBNull.Value.
                        string name = row[a.gv.꽼꽸()] == DBNull.Value ? null : row[a.gv.꽼꽸()].ToString();
                        string value = row[a.gv.꽵꾖()] == DBNull.Value ? null : row[a.gv.꽵꾖()].ToString();
                        if (this.ProcessRequest(Convert.ToInt64(row[a.gv.꽵꽧()]), row[a.gv.꽫꾏()].ToString(), row[a.gv.꼦꼴()].ToString(), name, value, api, connection))
                        {
                            StringBuilder sql = new StringBuilder();
                            sql.Append(a.gv.꽽꽘());
                            ODBCManager update = new ODBCManager
                            {
                                CommandModel = sql.ToString(),
                                TableName = a.gv.꼦꽋()
                            };
                            // The timestamp is sent as text in a fixed format, not as a DateTime.
                            update.AddArgumentsValue(a.gv.꾅꽔(), DateTime.Now.ToString(a.gv.꼥꾅()));
                            update.AddArgumentsValue(a.gv.꽵꽧(), row[a.gv.꽵꽧()]);
                            connection.ExecuteCommand(update, false);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure reading the rows, or one escaping the per-row work, is logged; Success
                // is returned either way.
                EventLogServico.IncluirLog(a.gv.꼦꼘() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꼣(), a.gv.꼣(), connection);
            }
            return GeneralReturns.Success;
        }
        private bool ProcessRequest(long requestId, string clientCode, string key, string name, string value, ClienteRestIntegracaoBase api, MultiConexaoSybase connection)
        {
            try
            {
                // Steps run in order and stop at the first failure: a company id of 0 or less,
                // then empty remote content, each logged with the request id.
                long companyId = this.FindCompanyId(clientCode, connection);
                if (companyId <= 0)
                {
                    EventLogServico.IncluirLog(a.gv.꼦꼮() + requestId.ToString() + a.gv.꼦꾗() + clientCode, Thread.CurrentThread.Name, a.gv.꼦꽯(), a.gv.꼣(), connection);
                    return false;
                }
                string content = this.FetchRemoteData(key, api, connection);
                if (string.IsNullOrEmpty(content))
                {
                    EventLogServico.IncluirLog(a.gv.꼦꼮() + requestId.ToString() + a.gv.꼦꽻() + key, Thread.CurrentThread.Name, a.gv.꼦꽥(), a.gv.꼣(), connection);
                    return false;
                }
                // SaveRemoteData rethrows, so its failure reaches the catch below and yields
                // false; SaveClientData swallows its own errors, so true only proves the content
                // was saved.
                this.SaveRemoteData(requestId, companyId, key, content, connection);
                this.SaveClientData(companyId, name, value, key, connection);
                return true;
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼦꽸() + requestId.ToString() + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꼦꼚(), a.gv.꼣(), connection);
            }
            return false;
        }
    }
}
