using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (GrupoExecucaoCargaDesligamentoEsocial): the step that runs before
    /// each eSocial dismissal load, on the same connection. What it prepares is not in the
    /// checkout: its command is hidden like the project's other SQL, so it fails there (the
    /// worker logs the cycle as an error and goes on at the next one).
    /// </summary>
    public static class 꽫꽫
    {
        public static void 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            conexao.ExecuteCommand(comando, false);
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
            if (typeof(꽫꽫).Assembly.GetManifestResourceStream("꽫.꽫꽫") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꽫: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꽫: a codificação do recurso não é conhecida.");
        }
    }
}
