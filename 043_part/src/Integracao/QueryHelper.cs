/*
 * Runs a SQL command through the ODBC layer and returns the resulting DataTable, wrapping the
 * command in an ODBCManager whose table name comes from resources.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;

namespace Integracao
{
    public class QueryHelper
    {
        #region Methods
        public static DataTable GetDataTable(MultiConexaoSybase connection, string command)
        {
            ODBCManager manager = new ODBCManager
            {
                CommandModel = command,
                TableName = Recursos.Textos.TableName()
            };

            using (DataTable table = connection.GetDataTable(manager, false))
            {
                return table;
            }
        }

        #endregion
    }

}
