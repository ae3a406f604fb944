namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Whether the eSocial configuration of the database is in place (it selects which company
    /// filter the ingestion applies).
    /// </summary>
    internal static class ConfiguracaoESocial
    {
        public static bool Verificar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = TextosIngestao.ConsultaConfiguracao(),
                TableName = TextosIngestao.TabelaConfiguracao()
            };
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }
    }
}
