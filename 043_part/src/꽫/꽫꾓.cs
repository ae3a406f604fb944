using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (ProcessadorAtendimento, the third of the three routines it runs
    /// on every two-minute cycle after the daily maintenance): built with the worker's
    /// connection, 꽫() runs the routine's command on it. What the routine does is not known:
    /// its command is not in the project, so running it fails (and, as the
    /// caller does not catch it, ends the worker's loop).
    /// </summary>
    public class 꽫꾓
    {
        private readonly MultiConexaoSybase conexao;

        public 꽫꾓(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽫()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            this.conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.꽫꾓: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
