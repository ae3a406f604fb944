/*
 * Saves one value per user as a settings entry, keyed by a section, an entry name made from a
 * fixed prefix plus the user code, and a third fixed argument. It first selects with those keys,
 * then updates the row when one exists or inserts a new row otherwise. Any exception in the lookup
 * or the write is caught and discarded, so callers never learn whether the value was stored.
 */
namespace 꽒
{
    
    public class GravadorConfiguracaoUsuario
    {
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _connection;

        public GravadorConfiguracaoUsuario(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            _connection = connection;
        }


        public void 꽀(int userCode, string value)
        {
            try
            {
                var section = a.gv.꽢꽵() ;
                // For example, user code 42 gives the prefix followed by "42", so each user gets a
                // separate entry in the same section.
                var entry = $"{a.gv.꽢꼹()}{userCode.ToString()}";
                string selectCommand = a.gv.꽢꼺();
                var selectManager = new ConexoesDBODBC.Util.ODBCManager { CommandModel = selectCommand , TableName = a.gv.꽰꽰() };
                selectManager.AddArgumentsValue(a.gv.꽉() , section);
                selectManager.AddArgumentsValue(a.gv.꼼() , entry);
                selectManager.AddArgumentsValue(a.gv.꼨꼸() , a.gv.꽵());
                // The selected rows only decide between update and insert, and the using block
                // disposes the table after the write.
                using (var table = _connection.GetDataTable(selectManager, true))
                {
                    // Any number of matching rows leads to the update branch, so duplicate entries
                    // are all passed to one update command with the same keys.
                    if (table.Rows.Count > 0)
                    {
                        var updateCommand = a.gv.꽢꼥() ;
                        var updateManager = new ConexoesDBODBC.Util.ODBCManager { CommandModel = updateCommand , TableName = a.gv.꽰꽰() };
                        // Here the value is bound first, ahead of the three keys, while the insert
                        // branch binds it third, after section and entry.
                        updateManager.AddArgumentsValue(a.gv.꼪() , value);
                        updateManager.AddArgumentsValue(a.gv.꽉() , section);
                        updateManager.AddArgumentsValue(a.gv.꼼() , entry);
                        updateManager.AddArgumentsValue(a.gv.꼨꼸() , a.gv.꽵());
                        ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(updateManager, true);
                    }
                    else
                    {
                        // With no existing row, a new one is created from the same three keys plus
                        // the value.
                        var insertCommand = a.gv.꽃꼻() ;
                        var insertManager = new ConexoesDBODBC.Util.ODBCManager { CommandModel = insertCommand , TableName = a.gv.꽰꽰() };
                        insertManager.AddArgumentsValue(a.gv.꽉() , section);
                        insertManager.AddArgumentsValue(a.gv.꼼() , entry);
                        insertManager.AddArgumentsValue(a.gv.꼪() , value);
                        insertManager.AddArgumentsValue(a.gv.꼨꼸() , a.gv.꽵());
                        ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(insertManager, true);

                    }
                }
                
            }
            catch (System.Exception){}
        }
    }
}
