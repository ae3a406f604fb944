/*
 * Stores incoming JSON messages, replays the stored ones later, and for each one looks up a
 * company id from a client code, writes a transfer row and writes a log row. SaveMessage only
 * inserts the raw JSON. ProcessPendingMessages reads the stored rows, passes each row's text to
 * ProcessMessage, then stamps the row with the current time and the value 1 and writes the table
 * back. ProcessMessage runs FindCompanyId, RegisterTransfer and RegisterTransferLog in that order,
 * so the transfer and log rows carry whatever id the lookup returned, including 0 when nothing
 * matched. RegisterTransferLog first calls GetLogId, which may run UpdateLogs on an earlier log
 * row before the new one is inserted.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text;
using 꽀;

namespace 꼨
{
    public class AccountPlanMessageProcessor
    {
        private ProcessingDateStore dateStore = new ProcessingDateStore();
        /// <summary>
        /// Inserts the JSON unchanged as the only argument; the command text is two fragments
        /// appended in order.
        /// </summary>
        public void SaveMessage(string json, MultiConexaoSybase connection)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꼦꼳());
            sql.Append(a.gv.꼦꼙());
            ODBCManager command = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼦꽡()
            };
            command.AddArgumentsValue(a.gv.꼥꾎(), json);
            connection.ExecuteCommand(command, false);
        }
        public GeneralReturns ProcessPendingMessages(MultiConexaoSybase connection)
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꽽(),
                TableName = a.gv.꼦꽘()
            };
            using (DataTable messages = connection.GetDataTable(command, false))
            {
                foreach (DataRow dataRow in messages.Rows)
                {
                    string text = dataRow[a.gv.꼺꽽()].ToString();
                    this.ProcessMessage(text, connection);
                    // A row is marked only after ProcessMessage returns; an exception from it
                    // leaves the loop and propagates, so rows already handled keep their marks and
                    // the failing row and later rows stay unmarked.
                    dataRow[a.gv.꾅꽔()] = DateTime.Now;
                    dataRow[a.gv.꼺꽘()] = 1;
                    // The whole table is written back once per row, so each mark reaches the
                    // database before the next message is processed.
                    connection.UpdateDataTable(messages, command, false);
                }
            }
            // Success is returned whenever the loop finishes, including when no rows were read.
            return GeneralReturns.Success;
        }
        public void ProcessMessage(string json, MultiConexaoSybase connection)
        {
            long companyId = 0L;
            꼨꽎 message = JsonConvert.DeserializeObject<꼨꽎>(json);
            // The company id found here is passed on even when it is 0, and all three steps use
            // the same client code from the nested object.
            companyId = this.FindCompanyId(message.꼮꽑.꼮꽂, connection);
            this.RegisterTransfer(connection, message.꼮꽑.꼮꽂, companyId);
            this.RegisterTransferLog(connection, companyId, message.꼮꽑.꼮꽂, message.꼮꽑.꼮꼬);
        }
        public long FindCompanyId(string clientCode, MultiConexaoSybase connection)
        {
            long result = 0L;
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꼝() + (clientCode ?? string.Empty).Replace("'", "''") + a.gv.꼨꽻(),
                TableName = a.gv.꼦꽶()
            };
            using (DataTable dataTable = connection.GetDataTable(command, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Only the first row is read; the value goes through its string form and a
                    // double, so 42 stays 42 and any fractional part is truncated. With no rows
                    // the result stays 0.
                    result = (long)Convert.ToDouble(dataTable.Rows[0][a.gv.꽷()].ToString());
                }
            }
            return result;
        }
        public void RegisterTransfer(MultiConexaoSybase connection, string clientCode, long companyId)
        {
            // The status argument is always 0 and two other arguments are the fixed value 1; the
            // enum value is the same one RegisterTransferLog uses.
            int status = 0;
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꼦꽊());
            sql.Append(a.gv.꼦꽲());
            ODBCManager command = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾈꾐()
            };
            command.AddArgumentsValue(a.gv.꽫꽩(), TransferTables.PlanoContasContaAzul);
            command.AddArgumentsValue(a.gv.꽫꼠(), 1);
            command.AddArgumentsValue(a.gv.꼨꽣(), clientCode);
            command.AddArgumentsValue(a.gv.꽫꽍(), status);
            command.AddArgumentsValue(a.gv.꽷(), companyId);
            command.AddArgumentsValue(a.gv.꽫꼴(), 1);
            connection.ExecuteCommand(command, false);
        }
        public void RegisterTransferLog(MultiConexaoSybase connection, long companyId, string clientCode, string text)
        {
            long logId = 0L;
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꼦꾇());
            sql.Append(a.gv.꼦꽴());
            ODBCManager command = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾈꼵()
            };
            // GetLogId runs before the insert and, when it finds a matching row, also updates it
            // through UpdateLogs; with no match the new row gets log id 0.
            logId = this.GetLogId(connection, companyId);
            // Text that both begins with one fixed marker and ends with another is replaced by a
            // fixed value; any other text is stored as received.
            if (text.StartsWith(a.gv.꼦꾕()) && text.EndsWith(a.gv.꼦꽬()))
            {
                text = a.gv.꼦꽕();
            }
            command.AddArgumentsValue(a.gv.꽫꼣(), 35);
            command.AddArgumentsValue(a.gv.꽫꽩(), TransferTables.PlanoContasContaAzul);
            command.AddArgumentsValue(a.gv.꽫꽥(), logId);
            command.AddArgumentsValue(a.gv.꽷(), companyId);
            command.AddArgumentsValue(a.gv.꼨꽘(), clientCode);
            command.AddArgumentsValue(a.gv.꽫꽸(), text);
            // The running application version is stored with every log row.
            command.AddArgumentsValue(a.gv.꽫꼚(), VerificacaoVersao.VersaoAplicativo());
            command.AddArgumentsValue(a.gv.꼦꼶(), 1);
            connection.ExecuteCommand(command, false);
        }
        public long GetLogId(MultiConexaoSybase connection, long companyId)
        {
            long result = 0L;
            int days = 180;
            // The filter joins a fixed fragment, the 180-day window, a second fragment and the
            // company id; for company 7 it ends with 180, the second fragment and 7.
            string filter = a.gv.꼦꼟() + days.ToString() + a.gv.꽄꾉() + companyId.ToString();
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꾒() + filter,
                TableName = a.gv.꼦꽞()
            };
            using (DataTable dataTable = connection.GetDataTable(command, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Only the first row's id is used, converted the same way as in FindCompanyId,
                    // and UpdateLogs runs before that id is returned.
                    result = (long)Convert.ToDouble(dataTable.Rows[0][a.gv.꾔()].ToString());
                    this.UpdateLogs(connection, result, companyId);
                }
            }
            return result;
        }
        public void UpdateLogs(MultiConexaoSybase connection, long logId, long companyId)
        {
            int days = 180;
            // The same 180-day and company condition as GetLogId is prefixed with a condition on
            // the chosen log id.
            string filter = a.gv.꼦꼧() + logId.ToString()
                + a.gv.꼦꼟() + days.ToString() + a.gv.꽄꾉() + companyId.ToString();
            ODBCManager command = new ODBCManager
            {
                CommandModel = a.gv.꼦꽝() + filter,
                TableName = a.gv.꼦꽞()
            };
            connection.ExecuteCommand(command, false);
        }
    }
}
