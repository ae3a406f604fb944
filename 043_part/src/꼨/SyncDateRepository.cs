/*
 * Stores and reads the last sync date used by the event import, and keeps a process-wide copy in
 * ConstantesTransmissao.UltimaDataExecucao.
 */
using System;
using System.Collections.Generic;

namespace 꼨 {
    public class SyncDateRepository {
        public void SaveLastSyncDate(bool ignoreCache,  DateTime date, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            ConexoesDBODBC.Util.ODBCManager command = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = a.gv.꽤꽓(),  TableName = a.gv.꽤꽨()}
            ;
            command.AddArgumentsValue(a.gv.꽇꽴(), date);
            command.AddArgumentsValue(a.gv.꽇꽴(), date);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)connection).ExecuteCommand(command, false);
            // The cached value only moves backwards: it is set when it is empty or when the new
            // date is earlier. For example, with 10:00 cached, saving 09:00 gives 09:00, while
            // saving 11:00 leaves 10:00.
            if (!ignoreCache && (꽒.ConstantesTransmissao.UltimaDataExecucao == null || date < 꽒.ConstantesTransmissao.UltimaDataExecucao)) 꽒.ConstantesTransmissao.UltimaDataExecucao = date;
        }

        public void LoadLastSyncDate(ConexoesDBODBC.Sybase.MultiConexaoSybase connection,  ref DateTime date) {
            DateTime? lastDate = null;
            string commandText = a.gv.꽤꽅();
            ConexoesDBODBC.Util.ODBCManager query = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = commandText.ToString(),  TableName = a.gv.꽤꽨()}
            ;
            using (System.Data.DataTable table = connection.GetDataTable(query, false)) {
                // DateTime.Parse throws on text that isn't a date.
                if (table.Rows.Count > 0 && !string.IsNullOrEmpty(table.Rows[0][a.gv.꼥꽜()].ToString())) lastDate = DateTime.Parse(table.Rows[0][a.gv.꼥꽜()].ToString());
            }

            // Subtracting 30 minutes makes the next import overlap the previous window, so a
            // stored 10:00 yields 09:30. With no row or an empty value, the caller's date is left
            // as it was passed in.
            if (lastDate != null) date = lastDate.Value - TimeSpan.FromMinutes(30);
        }

        /// <summary>
        /// Builds a one-entry parameter map, and a null date is stored as null.
        /// </summary>
        public Dictionary<string, object> CreateParameters( DateTime? date) {
            return new Dictionary<string, object> {
                {
                    a.gv.꼥꼳(), date
                }
            }
            ;
        }
    }
}
