using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Configuration
{
    /// <summary>
    /// Whether the partners' publication is on (OnvioPublicationProcessor.HandlesPartnerTable),
    /// read over the processor's connection; the SQL is in the processors' hidden table.
    /// </summary>
    public class PartnerSettings
    {
        private readonly MultiConexaoSybase connection;

        public PartnerSettings(MultiConexaoSybase connection)
        {
            this.connection = connection;
        }

        public bool IsEnabled()
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = Processing.TextosProcessamento.SqlSociosHabilitado(),
                TableName = Processing.TextosProcessamento.TabelaSociosHabilitado()
            };
            using (DataTable table = this.connection.GetDataTable(command, false))
            {
                return table.Rows.Count > 0 && Convert.ToBoolean(table.Rows[0][0]);
            }
        }
    }
}
