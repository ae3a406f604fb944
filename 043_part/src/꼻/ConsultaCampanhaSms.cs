using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Runs one query of the SMS campaign (its text from 꼻꽿) on the connection given and hands
    /// back the rows.
    /// </summary>
    public static class ConsultaCampanhaSms
    {
        public static DataTable 꽀(MultiConexaoSybase conexao, string comando)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = comando
            };
            return conexao.GetDataTable(consulta, false);
        }
    }
}
