namespace DominioESocialService.Metodos.ESocial
{
    using System;
    using System.Data;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DominioESocialService.Util;

    /// <summary>
    /// Reads the stored date of the payroll/bookkeeping last query into the caller's variable
    /// (left as it is when no row or no date is stored), and formats a date for the request
    /// (AtualizarDataUltimaConsultaFolhaEscrita.GerarParametros). The query is a value the project
    /// does not have, the format is hidden (TextosRotinas).
    /// </summary>
    public class DataUltimaConsultaFolhaEscritaMetodos
    {
        public void ObterDataUltimaConsulta(MultiConexaoSybase conexao, ref DateTime dataUltimaConsulta)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosRotinas.SqlDataUltimaConsultaFolhaEscrita, TableName = TextosRotinas.TabelaDataUltimaConsulta };
            using (DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value)
                {
                    dataUltimaConsulta = Convert.ToDateTime(tabela.Rows[0][0]);
                }
            }
        }

        public string FormatarData(DateTime data)
        {
            return data.ToString(TextosRotinas.FormatoData);
        }
    }
}
