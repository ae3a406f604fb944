namespace Dominio.AgenteDorleVex.Domain.ESocial.Ingestao
{
    /// <summary>
    /// Whether the eSocial ingestion is enabled for this database.
    /// </summary>
    internal static class IngestaoESocial
    {
        public static bool Habilitada(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = global::Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao.ConsultaHabilitada(),
                TableName = global::Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao.TabelaConfiguracao()
            };
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }
    }
}
