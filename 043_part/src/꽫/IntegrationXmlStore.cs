using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationXmlLoader): the stored XML of a key, read from the
    /// database; false when there is none. Where it is stored is
    /// not in the project, so reading fails there.
    /// </summary>
    public static class IntegrationXmlStore
    {
        public static bool 꽀(string chave, out string xml)
        {
            xml = null;
            MultiConexaoSybase conexao = new MultiConexaoSybase();
            conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), "XML_INTEGRACAO");
            try
            {
                ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = "XML_INTEGRACAO" };
                consulta.AddArgumentsValue("CHAVE", chave);
                using (DataTable tabela = conexao.GetDataTable(consulta, false))
                {
                    if (tabela.Rows.Count == 0 || tabela.Rows[0][0] == System.DBNull.Value)
                    {
                        return false;
                    }
                    xml = tabela.Rows[0][0].ToString();
                    return true;
                }
            }
            finally
            {
                conexao.Desconectar();
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.IntegrationXmlStore: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
