namespace DominioESocialService.Metodos.ESocial
{
    using System;
    using System.Data;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DominioESocialService.Util;

    /// <summary>
    /// Reads the stored date of the last query of the routine (AtualizarDataUltimaConsultaContasPagar.GerarParametros):
    /// none when no row or no date is stored. The query is a value the project does not have (TextosRotinas); the callers'
    /// flag is bound as its parameter.
    /// </summary>
    public class DataUltimaConsultaContasPagarMetodos
    {
        public DateTime? ObterDataUltimaConsulta(MultiConexaoSybase conexao, bool indicador)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosRotinas.SqlDataUltimaConsultaContasPagar, TableName = TextosRotinas.TabelaDataUltimaConsulta };
            consulta.AddArgumentsValue(TextosRotinas.ParametroIndicador, indicador ? 1 : 0);
            using (DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value)
                {
                    return null;
                }

                return Convert.ToDateTime(tabela.Rows[0][0]);
            }
        }
    }
}
