namespace svDorleVexRotinasAutomaticas
{
    using System;
    using System.Data;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;

    /// <summary>
    /// The banking partner's settings of this installation (ServicoMidis): whether it is set to
    /// the partner's homologation environment (the first value of the settings row is 1). The query
    /// is in TextosMidis (not in the project); a failure is left to the caller, which then takes homologation.
    /// </summary>
    public class ParametrosMidis
    {
        private readonly MultiConexaoSybase conexao;

        public ParametrosMidis(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool EhHomologacao()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosMidis.SqlParametros(), TableName = TextosMidis.TabelaParametros() };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value && Convert.ToInt32(tabela.Rows[0][0]) == 1;
            }
        }
    }
}
