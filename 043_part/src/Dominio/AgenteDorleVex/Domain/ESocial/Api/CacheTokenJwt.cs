namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// The ingestion API token kept in the database: BuscarTokenValido gives the stored token while
    /// it has not expired (null otherwise) and keeps it for the rest of the run; Invalidar forgets
    /// it and clears the stored one, so the next run asks for a new token.
    /// </summary>
    internal class CacheTokenJwt
    {
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;
        private string token;
        private System.DateTime validade;

        public CacheTokenJwt(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public string BuscarTokenValido()
        {
            if (this.token != null && this.validade > System.DateTime.Now)
            {
                return this.token;
            }

            this.token = null;
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = TextosIngestao.ConsultaToken(),
                TableName = TextosIngestao.TabelaToken()
            };
            using (System.Data.DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0 || tabela.Rows[0][TextosIngestao.ColunaToken()] == System.DBNull.Value)
                {
                    return null;
                }
                System.DateTime expira = System.Convert.ToDateTime(tabela.Rows[0][TextosIngestao.ColunaValidadeToken()]);
                if (expira <= System.DateTime.Now)
                {
                    return null;
                }
                this.token = tabela.Rows[0][TextosIngestao.ColunaToken()].ToString();
                this.validade = expira;
            }
            return this.token;
        }

        public void Invalidar()
        {
            this.token = null;
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = TextosIngestao.ComandoInvalidarToken(),
                TableName = TextosIngestao.TabelaToken()
            };
            ComandoBanco.Executar(this.conexao, comando);
        }
    }
}
