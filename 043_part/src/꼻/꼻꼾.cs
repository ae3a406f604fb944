using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex, which builds it before each send and keeps
    /// only the constructor's effect): records, for the user of the session, that a Dranenex send
    /// starts. The command is not in the project, so building it fails.
    /// </summary>
    public class 꼻꼾
    {
        public 꼻꼾(global::꽀.LogGrupo log, global::꽷.DadosAcaoOnvioServico sessao, MultiConexaoSybase conexao)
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
            throw new System.NotSupportedException("꼻.꼻꼾: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
