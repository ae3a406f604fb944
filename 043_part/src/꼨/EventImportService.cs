/*
 * Moves events between a JSON feed and the database in two independent jobs. ImportEvents gets the
 * stored sync date from SyncDateRepository, keeps only events newer than that date and writes them
 * under a fresh batch id. It closes the batch and saves the payload's sync date only when the
 * payload's 꽯꼜 flag is false. ProcessPending walks the queued rows, runs an extra command for rows
 * whose status matches a constant, and marks every row as handled with a timestamp.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using atendimento.Enums;
using atendimento.Transmissao.Enums;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼨 {
    public class EventImportService {
        private SyncDateRepository syncDateRepository = new SyncDateRepository();

        /// <summary>
        /// Always returns Success; a database error surfaces as an exception instead.
        /// </summary>
        public GeneralReturns ProcessPending(MultiConexaoSybase connection) {
            var query = new ODBCManager {
                CommandModel = a.gv.꽤꼶(),  TableName = a.gv.꽤꼟()}
            ;
            using (DataTable table = connection.GetDataTable(query, false)) {
                foreach (DataRow row in table.Rows) {
                    // The stored value is upper-cased before the comparison. A matching row also
                    // gets a command that sets a value of 1, keyed on the row's 꽫꾏 column.
                    if (row[a.gv.꼰꽂()].ToString().ToUpper().Equals(a.gv.꽤꾒())) {
                        ODBCManager command = new ODBCManager {
                            CommandModel = a.gv.꽤꽞(),  TableName = a.gv.꽦꾀()}
                        ;
                        command.AddArgumentsValue(a.gv.꽤꼧(), 1);
                        command.AddArgumentsValue(a.gv.꼨꽣(), row[a.gv.꽫꾏()].ToString());
                        ((ConexaoDBODBC)connection).ExecuteCommand(command, false);
                    }

                    // Every row, matching or not, is flagged and timestamped. The table is written
                    // back after each row, so rows already handled stay saved if a later row
                    // throws.
                    row[a.gv.꼺꽘()] = 1;
                    row[a.gv.꾅꽔()] = DateTime.Now.ToString(a.gv.꼥꾅());
                    ((ConexaoDBODBC)connection).UpdateDataTable(table, query, false);
                }
            }

            return GeneralReturns.Success;
        }

        private DateTime GetLastSyncDate(MultiConexaoSybase connection) {
            // Starts at DateTime.MinValue. If no sync date is stored the value stays there, and
            // every event in the payload counts as new.
            DateTime date = new DateTime();
            syncDateRepository.LoadLastSyncDate(connection, ref date);
            return date;
        }

        public bool ImportEvents(string json, MultiConexaoSybase connection) {
            try {
                DateTime lastSyncDate = GetLastSyncDate(connection);
                var payload = JsonConvert.DeserializeObject<꽇.DocumentoEventosImportacao>(json);
                // The filter compares the full timestamp, while the row stores only its .Date part
                // below.
                var newEvents = payload.꼳꾂.꽯꼽.Where(e => e.꽯꽝 > lastSyncDate);
                // When there are no new events, no batch is created and the sync date is left
                // unchanged.
                if (!newEvents.Any()) return false;
                Guid batchId = CreateBatch(connection);
                foreach (var item in newEvents) {
                    ODBCManager command = new ODBCManager {
                        CommandModel = a.gv.꽤꽝(),  TableName = a.gv.꽤꼜()}
                    ;
                    command.AddArgumentsValue(a.gv.꽤꽠(), batchId);
                    command.AddArgumentsValue(a.gv.꽣꼢(), DateTime.Now.ToString(a.gv.꼥꾅()));
                    command.AddArgumentsValue(a.gv.꾅꾖(), item.꽯꽬.ToString());
                    command.AddArgumentsValue(a.gv.꽫꾏(), item.꽯꽕.ToString());
                    command.AddArgumentsValue(a.gv.꼰꽂(), item.꽯꼶.ToString());
                    command.AddArgumentsValue(a.gv.꽤꼽(), item.꽯꽝.Date);
                    command.AddArgumentsValue(a.gv.꽤꼡(), item.꽯꼟);
                    command.AddArgumentsValue(a.gv.꽤꼯(), item.꽯꾒);
                    command.AddArgumentsValue(a.gv.꽤꼿(), item.꽯꽞);
                    command.AddArgumentsValue(a.gv.꽋(), item.꽯꼧);
                    ((ConexaoDBODBC)connection).ExecuteCommand(command, false);
                }

                // While 꽯꼜 is true the batch stays open and the sync date is not saved. The same
                // flag is returned to the caller.
                if (!payload.꼳꾂.꽯꼜) {
                    FinishBatch(connection, batchId);
                    // A value of 1 in 꽯꽠 sets ignoreCache, which leaves the in-memory date
                    // untouched.
                    syncDateRepository.SaveLastSyncDate(Convert.ToInt32(payload.꼳꾂.꽯꽠) == 1, payload.꾍꼸, connection);
                }

                return payload.꼳꾂.꽯꼜;
            }
            catch (Exception e) {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꽄() + e.Message,  System.Threading.Thread.CurrentThread.Name,  a.gv.꽤꽊(),  a.gv.꼣(),  connection);
                return false;
            }
        }

        /// <summary>
        /// The GUID is generated locally and returned, so each event row and FinishBatch can refer
        /// to the same batch.
        /// </summary>
        private Guid CreateBatch(MultiConexaoSybase connection) {
            ODBCManager command = new ODBCManager {
                CommandModel = a.gv.꽤꽔(),  TableName = a.gv.꽤꽉()}
            ;
            Guid batchId = Guid.NewGuid();
            command.AddArgumentsValue(a.gv.꽤꼷(), batchId.ToString());
            ((ConexaoDBODBC)connection).ExecuteCommand(command, false);
            return batchId;
        }

        private void FinishBatch(MultiConexaoSybase connection,  Guid batchId) {
            ODBCManager command = new ODBCManager {
                CommandModel = a.gv.꽤꼼(),  TableName = a.gv.꽤꽉()}
            ;
            command.AddArgumentsValue(a.gv.꽤꽚(), DateTime.Now);
            command.AddArgumentsValue(a.gv.꽤꼪(), 1);
            command.AddArgumentsValue(a.gv.꽤꼷(), batchId.ToString());
            ((ConexaoDBODBC)connection).ExecuteCommand(command, false);
        }
    }
}
