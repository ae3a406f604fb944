using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// The eSocial dismissal decisions in the queue: the filter of a decision with a dismissal date
    /// (on the alias of the decisions table), and the processing of the queued ones, which hands
    /// them to the eSocial transmission (marked as sent to it).
    /// </summary>
    public static class 꼬
    {
        public static string 꽀(string alias)
        {
            return alias + ".DATA_DEMISSAO IS NOT NULL";
        }

        /// <summary>Hands the queued decisions to the transmission.</summary>
        public static void 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "UPDATE BETHADBA.GEESOCIAL_FILA_DESLIGAMENTO SET SITUACAO = 1, DATA_ENVIO = CURRENT TIMESTAMP WHERE SITUACAO = 0"
            };
            conexao.ExecuteCommand(comando);
        }
    }
}
