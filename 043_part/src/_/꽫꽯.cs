using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationXmlLoader): the stored XML of a key, read from the
    /// database; false when there is none. Where it is stored is hidden like the project's other
    /// SQL, so reading fails there.
    /// </summary>
    public static class 꽫꽯
    {
        public static bool 꽀(string chave, out string xml)
        {
            xml = null;
            MultiConexaoSybase conexao = new MultiConexaoSybase();
            conexao.Conectar(global::꽀.꽓.꽀(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), "XML_INTEGRACAO");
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽫꽯).Assembly.GetManifestResourceStream("꽫.꽫꽯") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꽯: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꽯: a codificação do recurso não é conhecida.");
        }
    }
}
