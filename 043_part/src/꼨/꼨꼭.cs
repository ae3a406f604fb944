/*
 * Keeps a single stored date in a database table and only ever moves it forward. The reader
 * returns the first row's date column or null, and the existence check runs the same query to see
 * whether any row exists. The writer uses both to decide whether to write at all and which of two
 * commands to run.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Text;

namespace 꼨
{
    public class 꼨꼭
    {
        public void 꽀(DateTime date, MultiConexaoSybase connection, bool useTransaction = false)
        {
            // A lifted comparison against a null date is false, so the HasValue test is what lets
            // the first date be written; equal or older dates are skipped.
            DateTime? stored = 꽀(connection, useTransaction);
            if (date > stored || !stored.HasValue)
            {
                StringBuilder command = new StringBuilder();
                command.Length = 0;
                // This re-runs the read query, choosing one command when the table has no row and
                // the other when it has one.
                if (!꽫(connection, useTransaction))
                {
                    command.Append(a.gv.꼫꽘());
                }
                else
                {
                    command.Append(a.gv.꼫꼝());
                }
                ODBCManager odbcManager = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꼫꽶()
                };
                // The date is bound as text in a fixed format.
                odbcManager.AddArgumentsValue(a.gv.꽆꽈(), date.ToString(a.gv.꼺꼟()));

                connection.ExecuteCommand(odbcManager, useTransaction);
            }
        }


        public DateTime? 꽀(MultiConexaoSybase connection, bool useTransaction = false)
        {
            DateTime? result = default;

            string query = a.gv.꼫꽊();

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = a.gv.꼫꽶()
            };

            using (DataTable dataTable = connection.GetDataTable(odbcManager, useTransaction))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // A database null converts to an empty string and yields null; other text goes
                    // through DateTime.Parse with the current culture and throws if it cannot be
                    // parsed.
                    if (!String.IsNullOrEmpty(dataTable.Rows[0][a.gv.꽆꽈()].ToString()))
                        result = DateTime.Parse(dataTable.Rows[0][a.gv.꽆꽈()].ToString());
                }
            }

            return result;
        }

        public bool 꽫(MultiConexaoSybase connection, bool useTransaction = false)
        {
            string query = a.gv.꼫꽊();

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = a.gv.꼫꽶()
            };

            using (DataTable dataTable = connection.GetDataTable(odbcManager, useTransaction))
            {
                if (dataTable.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
