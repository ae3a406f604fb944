using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ReinfProcessadorRetorno, after a successful return): asks for the
    /// follow-up returns of the period of a company's protocol, by kind (2 periodic, 4
    /// withholding events), by recording the request for the Reinf worker. The insert is hidden
    /// like the project's other SQL, so it fails there.
    /// </summary>
    public static class 꼻꽱
    {
        public static void 꽀(MultiConexaoSybase conexao, global::꽀.꼝 log, int empresa, string protocolo, int tipo)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("EMPRESA", empresa);
            comando.AddArgumentsValue("PROTOCOLO", protocolo);
            comando.AddArgumentsValue("TIPO", tipo);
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
            if (typeof(꼻꽱).Assembly.GetManifestResourceStream("꼻.꼻꽱") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽱: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽱: a codificação do recurso não é conhecida.");
        }
    }
}
