using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorAtendimento, the first of the three routines it runs
    /// on every two-minute cycle after the daily maintenance): built with the worker's
    /// connection, 꽀() runs the routine's command on it. What the routine does is not known:
    /// its command is hidden like the project's other SQL, so running it fails (and, as the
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꾂).Assembly.GetManifestResourceStream("꼻.꼻꾂") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꾂: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꾂: a codificação do recurso não é conhecida.");
        }
    }
}
