using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (GrupoExecucaoCargaDesligamentoEsocial): the step that runs before
    /// each eSocial dismissal load, on the same connection. What it prepares is not in the
    /// checkout: its command is not in the project, so it fails there (the
    /// worker logs the cycle as an error and goes on at the next one).
    /// </summary>
    public static class PreparacaoCargaDesligamentoEsocial
    {
        public static void 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.PreparacaoCargaDesligamentoEsocial: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
