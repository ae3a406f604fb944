using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex, which builds it before each send and keeps
    /// only the constructor's effect): records, for the user of the session, that a Dranenex send
    /// starts. The command is hidden like the project's other SQL, so building it fails.
    /// </summary>
    public class 꼻꼾
    {
        public 꼻꼾(global::꽀.꼝 log, global::꽷.꽷꽁 sessao, MultiConexaoSybase conexao)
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
            if (typeof(꼻꼾).Assembly.GetManifestResourceStream("꼻.꼻꼾") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꼾: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꼾: a codificação do recurso não é conhecida.");
        }
    }
}
