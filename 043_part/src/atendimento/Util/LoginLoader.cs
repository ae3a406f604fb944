using System;
using System.Data;
using ConexoesDBODBC.Util;

namespace atendimento.Util
{
    /// <summary>
    /// Reads the installation's web user from the database, with the query the agent window uses
    /// for it (058 Selects.getSelectSenhaAtendimento), into CLoginSingleton.Identificador. Nothing
    /// changes when there is no row.
    /// </summary>
    public static class LoginLoader
    {
        public static void Carregar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = atendimento.Selects.getSelectSenhaAtendimento(),
                TableName = "SenhaDA"
            };
            using (DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    CLoginSingleton.Identificador = Convert.ToString(tabela.Rows[0]["USUARIO_MODULO_WEB"]);
                }
            }
        }
    }
}
