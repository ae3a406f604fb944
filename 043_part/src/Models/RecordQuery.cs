using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;

namespace Models
{
    /// <summary>
    /// The query of a record by its key (RecordQueryService.Load): one row per item, each with the
    /// header columns. Its SQL, table and parameter names are values the project does not have
    /// (they fail plainly); the key is
    /// bound as a parameter.
    /// </summary>
    public class RecordQuery
    {
        private readonly MultiConexaoSybase connection;

        public RecordQuery(MultiConexaoSybase connection)
        {
            this.connection = connection;
        }

        public DataTable Execute(string key)
        {
            ODBCManager command = new ODBCManager
            {
                CommandModel = StringTable.RecordQuerySql(),
                TableName = StringTable.RecordQueryTable()
            };
            command.AddArgumentsValue(StringTable.RecordKeyParameter(), key);
            return this.connection.GetDataTable(command, false);
        }
    }
}
