using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ReinfProcessadorRetorno, after a successful return): asks for the
    /// follow-up returns of the period of a company's protocol, by kind (2 periodic, 4
    /// withholding events), by recording the request for the Reinf worker. The insert is
    /// not in the project, so it fails there.
    /// </summary>
    public static class 꼻꽱
    {
        public static void 꽀(MultiConexaoSybase conexao, global::꽀.LogGrupo log, int empresa, string protocolo, int tipo)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("EMPRESA", empresa);
            comando.AddArgumentsValue("PROTOCOLO", protocolo);
            comando.AddArgumentsValue("TIPO", tipo);
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.꼻꽱: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
