using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (MultiBasesMaintenance): the database server's date, which the
    /// ticket cleanup compares its dates with. It asks the server the way the agent's
    /// InteracaoBanco (058, GetDatabaseDateTime) does, on the connection MultiBasesMaintenance
    /// holds.
    /// </summary>
    public class AtendimentoServicoRelatorios
    {
        private readonly MultiConexaoSybase conexao;

        public AtendimentoServicoRelatorios(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// The server's current timestamp plus the given seconds; default(DateTime) when the query
        /// fails, as in InteracaoBanco.
        /// </summary>
        public DateTime ObterDataServidor(int segundosIncrementar)
        {
            try
            {
                ODBCManager consulta = new ODBCManager
                {
                    CommandModel = "SELECT CURRENT TIMESTAMP FROM DSDBA.DUMMY",
                    TableName = "DATA_SERVIDOR"
                };
                using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
                {
                    return Convert.ToDateTime(tabela.Rows[0][0]).AddSeconds(segundosIncrementar);
                }
            }
            catch
            {
                return new DateTime();
            }
        }
    }
}
