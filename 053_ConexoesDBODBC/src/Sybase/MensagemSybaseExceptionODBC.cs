using System;
using System.Data.Odbc;

namespace ConexoesDBODBC.Sybase
{
    /// <summary>
    /// The SQL Anywhere error messages of ConexoesDBODBC.MultiConexaoSybase under the newer name.
    /// </summary>
    public static class MensagemSybaseExceptionODBC
    {
        public static String GetMensagemODBCException(OdbcException ex)
        {
            return ConexoesDBODBC.MultiConexaoSybase.getMensagemODBCException(ex);
        }
    }
}
