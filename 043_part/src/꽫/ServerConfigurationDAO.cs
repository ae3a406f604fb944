using System;
using System.Data;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): reads the integration server's configuration row
    /// (active flag, encrypted user access, server URL) on the service's connection. Its select and
    /// column names are not known, so they are not in the project.
    /// </summary>
    public class ServerConfigurationDAO
    {
        /// <summary>
        /// The configuration, or null when there is no row.
        /// </summary>
        public ServerConfiguration GetServerConfiguration()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = Texto(1) };
            ConexoesDBODBC.Sybase.MultiConexaoSybase conexao = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
            conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Texto(1));
            try
            {
                using (DataTable tabela = conexao.GetDataTable(consulta, false))
                {
                    if (tabela.Rows.Count == 0)
                    {
                        return null;
                    }
                    DataRow linha = tabela.Rows[0];
                    return new ServerConfiguration(
                        Convert.ToBoolean(linha[Texto(2)]),
                        linha[Texto(3)] == DBNull.Value ? null : linha[Texto(3)].ToString(),
                        linha[Texto(4)] == DBNull.Value ? null : linha[Texto(4)].ToString());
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
            throw new System.NotSupportedException("꽫.ServerConfigurationDAO: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
