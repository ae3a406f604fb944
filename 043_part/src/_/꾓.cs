using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>Opens the control record of a run of the eSocial dismissal load (see 꽈).</summary>
    public static class 꾓
    {
        public static void 꽀(MultiConexaoSybase conexao, 꽈 controle)
        {
            ODBCManager inserir = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.GEESOCIAL_DESLIGAMENTO_CONTROLE (INICIO) VALUES (CURRENT TIMESTAMP)" };
            conexao.ExecuteCommand(inserir);
            ODBCManager codigo = new ODBCManager { CommandModel = "SELECT MAX(CODIGO) FROM BETHADBA.GEESOCIAL_DESLIGAMENTO_CONTROLE WHERE FIM IS NULL", TableName = "CONTROLE" };
            using (DataTable tabela = conexao.GetDataTable(codigo, false))
            {
                controle.Codigo = Convert.ToInt64(tabela.Rows[0][0]);
            }
        }
    }
}
