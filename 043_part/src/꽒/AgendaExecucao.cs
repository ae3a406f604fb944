/*
 * Writes and checks execution-window rows in a database through a shared Sybase multi-connection.
 * One overload sends a window's three values as command arguments and reports whether any row
 * changed. The other runs a query with a moment's day of week and time of day, and returns true
 * when the first cell of the result is positive.
 */
namespace 꽒
{
    public class AgendaExecucao
    {
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _connection;

        public AgendaExecucao(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            _connection = connection;
        }

        public bool 꽀(JanelaExecucao schedule)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꾂꽾() , CommandModel = a.gv.꾔꾆() };
            manager.AddArgumentsValue(a.gv.꾔꽁() , schedule.꽻꼱);
            manager.AddArgumentsValue(a.gv.꾔꽳() , schedule.꽻꾊);
            manager.AddArgumentsValue(a.gv.꾔꽛() , schedule.꽻꽟);
            // The count returned by ExecuteCommand is compared with zero, so true means at least
            // one row was affected.
            return ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(manager, false) > 0;
        }

        public bool 꽀(System.DateTime moment)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꾂꽾() , CommandModel = a.gv.꾔꽑() };
            manager.AddArgumentsValue(a.gv.꾔꽁() , moment.DayOfWeek);
            manager.AddArgumentsValue(a.gv.꾔꽳() , moment.TimeOfDay);
            // The same time of day fills both the second and third arguments, the two slots the
            // other overload fills from the schedule.
            manager.AddArgumentsValue(a.gv.꾔꽛() , moment.TimeOfDay);
            var table = _connection.GetDataTable(manager, false);
            // An empty result returns false instead of reading Rows[0], which would throw.
            if (table.Rows.Count == 0)
            {
                return false;
            }
            return System.Convert.ToInt32(table.Rows[0][0]) > 0;
        }
    }
}
