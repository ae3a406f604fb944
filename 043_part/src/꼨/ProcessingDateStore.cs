/*
 * Stores start and finish processing dates in one table and reads them back to choose where
 * processing resumes. SaveDate writes either the start or the finish column depending on isFinish,
 * and lowers ProcessingEarliestDate.꼰꾆 whenever an earlier start date is saved; later finish saves
 * are compared against that value. LoadLastDate turns the stored pair into a resume date.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace 꼨
{
    internal class ProcessingDateStore
    {
        public void SaveDate(int keepDate, int isFinish, DateTime date, bool clearDate, MultiConexaoSybase connection)
        {
            string parameterName;
            bool finish = isFinish == 1;
            bool keep = keepDate == 1;
            StringBuilder sql = new StringBuilder();
            sql.Length = 0;
            if (finish)
            {
                parameterName = a.gv.꼥꽁();
                sql.Append(a.gv.꼦꽹());
            }
            else
            {
                parameterName = a.gv.꼥꽜();
                sql.Append(a.gv.꼦꽜());
            }
            ODBCManager command = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼦꽾()
            };
            // Null is written when clearing without keeping, or when a finish date is later than
            // the tracked date; with no tracked date the lifted comparison is false. With a
            // tracked 09:30, a finish of 11:00 writes null and a finish of 09:00 writes 09:00.
            if ((clearDate && !keep) || (finish && date > ProcessingEarliestDate.꼰꾆))
            {
                command.AddArgumentsValue(parameterName, DBNull.Value);
            }
            else
            {
                command.AddArgumentsValue(parameterName, date);
            }
            connection.ExecuteCommand(command, false);
            // Only start saves move the tracked date, and only earlier, after the write: with
            // 10:00 tracked, a start of 09:30 gives 09:30 and a start of 10:30 leaves 10:00.
            if (!finish && (!ProcessingEarliestDate.꼰꾆.HasValue || date < ProcessingEarliestDate.꼰꾆.Value))
            {
                ProcessingEarliestDate.꼰꾆 = date;
            }
        }
        public void LoadLastDate(MultiConexaoSybase connection, ref DateTime date)
        {
            DateTime? startDate = null;
            DateTime? finishDate = null;
            string sql = a.gv.꼦꾍();
            ODBCManager command = new ODBCManager
            {
                CommandModel = sql,
                TableName = a.gv.꼦꽾()
            };
            using (DataTable dataTable = connection.GetDataTable(command, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dataTable.Rows[0][a.gv.꼥꽜()].ToString()))
                    {
                        startDate = DateTime.Parse(dataTable.Rows[0][a.gv.꼥꽜()].ToString());
                    }
                    if (!string.IsNullOrEmpty(dataTable.Rows[0][a.gv.꼥꽁()].ToString()))
                    {
                        finishDate = DateTime.Parse(dataTable.Rows[0][a.gv.꼥꽁()].ToString());
                    }
                }
            }
            // A start without a finish resumes 30 minutes before the start, so 14:00 gives 13:30;
            // a finish resumes at the finish; with neither, date keeps the caller's value.
            if (!finishDate.HasValue && startDate.HasValue)
            {
                finishDate = startDate;
                date = finishDate.Value - TimeSpan.FromMinutes(30d);
                return;
            }
            if (finishDate.HasValue)
            {
                date = finishDate.Value;
            }
        }
        public Dictionary<string, object> BuildDateParameters(DateTime? date)
        {
            // A null date is stored as a null value under the single key.
            return new Dictionary<string, object>
            {
                { a.gv.꼥꼳(), date }
            };
        }
    }
}
