/*
 * Queues manifest step activations as JSON and later applies them to a steps table.
 * RegisterActivation stores the JSON with its activation type. ProcessPendingActivations reads
 * pending rows, uses the type to decide which of two columns the JSON updates, and marks each row
 * done. UpdateSteps upserts one row per step, combining the step's flag with the other column to
 * derive a status and keeping the earliest known date.
 */
namespace 꼨 {
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using System;
    using System.Data;
    using System.Text;
    using atendimento.Enums;
    using atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices;
    using Newtonsoft.Json;

    public class ManifestStepService {
        public void RegisterActivation(string json, MultiConexaoSybase connection, ProcessTypeActivation activationType) {
            StringBuilder command = new StringBuilder();
            command.Append(a.gv.꼥꽭());
            command.Append(a.gv.꼥꽱());
            var managerCleansing = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꼥꾖()
            };
            managerCleansing.AddArgumentsValue(a.gv.꼥꾎(), json);
            // The enum is stored as its integer value.
            managerCleansing.AddArgumentsValue(a.gv.꼥꾌(), (int)activationType);
            ((ConexaoDBODBC)connection).ExecuteCommand(managerCleansing, false);
        }
        public GeneralReturns ProcessPendingActivations(MultiConexaoSybase connection) {
            var manager = new ODBCManager {
                CommandModel = a.gv.꼥꼤(),
                TableName = a.gv.꼥꽙()
            };
            
            // Each row is flagged 1 and the whole table is written back right after its steps are
            // applied. If a later row fails, earlier rows stay marked done.
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                foreach (DataRow row in dt.Rows) {
                    // A value of 1 makes a.gv.꼥꽺 the target column and a.gv.꼥꼞 the other; any
                    // other value swaps them.
                    if (int.Parse(row[a.gv.꼥꾀()].ToString()) == 1)
                        this.UpdateSteps(row[a.gv.꼺꽽()].ToString(), connection, a.gv.꼥꽺(), a.gv.꼥꼞());
                    else
                        this.UpdateSteps(row[a.gv.꼺꽽()].ToString(), connection, a.gv.꼥꼞(), a.gv.꼥꽺());
                    
                    row[a.gv.꼺꽘()] = 1;
                    ((ConexaoDBODBC)connection).UpdateDataTable(dt, manager, false);
                }
            }

            return atendimento.Enums.GeneralReturns.Success;
        }
        /// <summary>
        /// Each step runs its own query and write, and a step with no existing row gets a new one.
        /// </summary>
        private void UpdateSteps(string json, MultiConexaoSybase connection, string targetColumn, string otherColumn) {
            꽇.DocumentoPassosManifesto steps = JsonConvert.DeserializeObject<꽇.DocumentoPassosManifesto>(json);

            string tableName = a.gv.꼥꼢();

            string command = $"{a.gv.꼥꾏()}{tableName}{a.gv.꼥꽈()}";

            foreach (var infoPasso in steps.꼳꼦) {
                var manager = new ODBCManager {
                    CommandModel = command,
                    TableName = tableName
                };

                manager.AddArgumentsValue(a.gv.꽦꼶(), infoPasso.꼮꽭);

                DataRow row;
                DataTable table = connection.GetDataTable(manager, false);

                try {
                    if (table.Rows.Count > 0) {
                        row = table.Rows[0];
                    } else {
                        row = table.NewRow();
                        table.Rows.Add(row);
                    }

                    // A step counts as active when its own flag is set or, failing that, when the
                    // other column holds true. Example: own false and other true give active, so
                    // the status gets the a.gv.꼛 value while the target column still records
                    // false.
                    bool active = infoPasso.꼮꽱;

                    if (!active && row[otherColumn] != DBNull.Value) {
                        active = Convert.ToBoolean(row[otherColumn]);
                    }

                    row[a.gv.꽦꼶()] = infoPasso.꼮꽭;
                    row[a.gv.꼥꾓()] = active ? a.gv.꼛() : a.gv.꽳();
                    row[targetColumn] = infoPasso.꼮꽱;

                    // The stored date only moves earlier: with 10:00 stored, a step dated 09:00
                    // replaces it and one dated 11:00 leaves it. A step with no date clears the
                    // stored date only when neither column marks it active.
                    if (infoPasso.꼮꾖 != null) {
                        if (row[a.gv.꼦꽀()] is DBNull) {
                            row[a.gv.꼦꽀()] = infoPasso.꼮꾖;
                        } else if (infoPasso.꼮꾖 < DateTime.Parse(row[a.gv.꼦꽀()].ToString())) {
                            row[a.gv.꼦꽀()] = infoPasso.꼮꾖;
                        }
                    } else if (!active) {
                        row[a.gv.꼦꽀()] = DBNull.Value;
                    }

                    ((ConexaoDBODBC)connection).UpdateDataTable(table, manager, false);
                } finally {
                    // The table is disposed even when the update throws.
                    if (table != null) {
                        table.Dispose();
                    }
                }
            }
        }
    }
}
