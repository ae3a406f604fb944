namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// The restrictions of the eSocial routines: whether they are blocked for this database, and
    /// the SQL filters that leave out the companies (and responsible persons) they must not touch,
    /// applied to the company column the caller names.
    /// </summary>
    internal static class ESocialRestricoes
    {
        public static bool Bloqueado(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = TextosIngestao.ConsultaBloqueio(),
                TableName = TextosIngestao.TabelaBloqueio()
            };
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public static string FiltroEmpresa(string coluna)
        {
            return string.Format(TextosIngestao.FiltroEmpresa(), coluna);
        }

        public static string FiltroEmpresa(string coluna, bool configuracao)
        {
            return string.Format(configuracao ? TextosIngestao.FiltroEmpresaConfigurada() : TextosIngestao.FiltroEmpresaSemConfiguracao(), coluna);
        }

        public static string FiltroResponsavel(string coluna)
        {
            return string.Format(TextosIngestao.FiltroResponsavel(), coluna);
        }
    }
}
