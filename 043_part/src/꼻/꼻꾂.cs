using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorAtendimento, the first of the three routines it runs
    /// on every two-minute cycle after the daily maintenance): built with the worker's
    /// connection, 꽀() runs the routine's command on it. What the routine does is not known:
    /// its command is not in the project, so running it fails (and, as the
    /// caller does not catch it, ends the worker's loop).
    /// </summary>
    public class 꼻꾂
    {
        private readonly MultiConexaoSybase conexao;

        public 꼻꾂(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀()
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
            throw new System.NotSupportedException("꼻.꼻꾂: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
