using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Checks and filters of the eSocial dismissal decisions: whether a load is already running
    /// (an open control record), and the conditions a decision must meet to be loaded (on the alias
    /// of the decisions table): not yet sent (no receipt), under the attempt limit, and in the
    /// sending mode chosen for the office.
    /// </summary>
    public static class 꾏
    {
        /// <summary>The attempts after which a decision is no longer loaded.</summary>
        public const int LimiteTentativas = 5;

        /// <summary>Whether a run of the load is open (started and not ended).</summary>
        public static bool 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT COUNT(1) FROM BETHADBA.GEESOCIAL_DESLIGAMENTO_CONTROLE WHERE FIM IS NULL", TableName = "CONTROLE" };
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                return Convert.ToInt64(tabela.Rows[0][0]) > 0;
            }
        }

        /// <summary>The decision was not sent yet (it has no receipt).</summary>
        public static string 꽀(string alias)
        {
            return alias + ".NUMERO_RECIBO IS NULL";
        }

        /// <summary>The decision is in the sending mode of the office (the alternative one when set).</summary>
        public static string 꽀(string alias, bool modoAlternativo)
        {
            return alias + ".MODO_ENVIO = " + (modoAlternativo ? 2 : 1);
        }

        /// <summary>The decision is under the attempt limit.</summary>
        public static string 꽫(string alias)
        {
            return alias + ".TENTATIVAS < " + LimiteTentativas;
        }
    }
}
