using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace TorreTro.Core
{
    /// <summary>
    /// What the company-block monitor checks about the installation before asking: whether its
    /// licence is active and whether the integration is enabled, each read from the database
    /// (queries the project does not have: they fail plainly), and whether the database is in the service's
    /// version (VerificaExecut).
    /// </summary>
    public class EnvironmentValidator
    {
        private readonly MultiConexaoSybase conexao;

        public EnvironmentValidator(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool IsDatabaseUpdated()
        {
            string versaoBanco;
            return new atendimento.VerificaExecut(this.conexao).CompararVersoes(false, out versaoBanco) == atendimento.VerificaExecut.VERSAO_COMPATIVEL;
        }

        /// <summary>True when the licence query returns a row.</summary>
        public bool IsLicenseActive()
        {
            return this.PossuiLinha(TorreTro.Persistence.Queries.SelectActiveLicense(), TorreTro.Persistence.Queries.LicenseTable());
        }

        /// <summary>True when the integration query returns a row.</summary>
        public bool IsIntegrationEnabled()
        {
            return this.PossuiLinha(TorreTro.Persistence.Queries.SelectIntegrationEnabled(), TorreTro.Persistence.Queries.IntegrationTable());
        }

        private bool PossuiLinha(string consulta, string tabela)
        {
            ODBCManager comando = new ODBCManager { CommandModel = consulta, TableName = tabela };
            using (DataTable resultado = this.conexao.GetDataTable(comando, false))
            {
                return resultado.Rows.Count > 0;
            }
        }
    }
}
