/*
 * Maintains a control record of benefit sync times and reads it back to decide where the next
 * query starts. UpdateControlDates picks one of three commands depending on ControlExists and the
 * completed flag. It writes a date or DBNull, and lowers the shared BenefitControlEarliestDate.꾃꽫
 * to the earliest non-completed date seen. LoadLastQueryDate turns the stored dates into a query
 * start time, and BuildParameters wraps a date as a single named parameter.
 */
namespace 꼨 {
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public class BenefitControlRepository {
        /// <summary>
        /// Flags arrive as ints, and only 1 counts as true. When no control row exists, the first
        /// command is used and the date goes to the a.gv.꼥꽜 column whatever the completed flag
        /// says. Otherwise completed=1 switches to the a.gv.꼥꽁 column and its command.
        /// </summary>
        public void UpdateControlDates(int fullLoad, int completed, DateTime date, bool lastOfCompleted, MultiConexaoSybase connection) {
            string column = a.gv.꼥꽜();
            bool isCompleted = completed == 1;
            bool isFullLoad = fullLoad == 1;
            ODBCManager manager;
            StringBuilder command = new StringBuilder();
            command.Length = 0;
            if (!this.ControlExists(connection)) {
                command.Append(a.gv.꼥꾆());
            } else {
                if (isCompleted) {
                    column = a.gv.꼥꽁();
                    command.Append(a.gv.꼥꽳());
                } else {
                    column = a.gv.꼥꽜();
                    command.Append(a.gv.꼥꽛());
                }
            }
            manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꼥꽑()
            };
            // The argument named by a.gv.꼥꽂 is bound to DBNull instead of the date in two cases:
            // the last item of a completed batch outside a full load, or a completed date later
            // than the shared earliest date. Example: with earliest 10:00, a completed call with
            // 11:00 binds DBNull, and one with 09:00 writes the date.
            if ((lastOfCompleted && !isFullLoad) || (isCompleted && BenefitControlEarliestDate.꾃꽫.HasValue && date > BenefitControlEarliestDate.꾃꽫)) {
                manager.AddArgumentsValue(a.gv.꼥꽂(), DBNull.Value);
            } else {
                manager.AddArgumentsValue(column, date);
            }
            ((ConexaoDBODBC)connection).ExecuteCommand(manager, false);
            // Only non-completed calls move the shared earliest date, and only downward. Starting
            // from null, 10:00 sets it, a later 09:30 replaces it, and 10:30 does not.
            if (!isCompleted) {
                if (!BenefitControlEarliestDate.꾃꽫.HasValue || date < BenefitControlEarliestDate.꾃꽫) {
                    BenefitControlEarliestDate.꾃꽫 = date;
                }
            }
        }
        /// <summary>
        /// True when the query returns at least one row; the table is disposed before returning.
        /// </summary>
        public bool ControlExists(MultiConexaoSybase connection) {
            string command = a.gv.꼥꾄();
            ODBCManager manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꼥꽑()
            };
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                if (dt.Rows.Count > 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// lastQueryDate is left untouched when the table is empty or both cells are blank, so
        /// callers must seed it. Blank cells are detected through an empty ToString, which also
        /// covers DBNull.
        /// </summary>
        public void LoadLastQueryDate(MultiConexaoSybase connection, ref DateTime lastQueryDate) {
            Nullable<DateTime> startDate = null;
            Nullable<DateTime> completedDate = null;
            string command = a.gv.꼥꼬();
            ODBCManager manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꼥꽑()
            };
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                if (dt.Rows.Count > 0) {
                    if (!String.IsNullOrEmpty(dt.Rows[0][a.gv.꼥꽜()].ToString())) {
                        startDate = DateTime.Parse(dt.Rows[0][a.gv.꼥꽜()].ToString());
                    }
                    if (!String.IsNullOrEmpty(dt.Rows[0][a.gv.꼥꽁()].ToString())) {
                        completedDate = DateTime.Parse(dt.Rows[0][a.gv.꼥꽁()].ToString());
                    }
                }
            }
            // With only a start date the result goes back 30 minutes, e.g. start 12:00 gives
            // 11:30. A completed date is used as is.
            if (completedDate == null && startDate != null) {
                completedDate = startDate;
                lastQueryDate = completedDate.Value - TimeSpan.FromMinutes(30);
                return;
            } else {
                if (completedDate != null) {
                    lastQueryDate = completedDate.Value;
                }
            }
        }
        /// <summary>
        /// The single entry may hold null.
        /// </summary>
        public Dictionary<string, object> BuildParameters(Nullable<DateTime> date) {
            return new Dictionary<string, object> {
                { a.gv.꼥꼳(), date }
            };
        }
    }
}
