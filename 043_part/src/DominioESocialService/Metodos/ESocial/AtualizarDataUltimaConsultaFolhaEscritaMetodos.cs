namespace DominioESocialService.Metodos.ESocial
{
    using System;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DominioESocialService.Util;

    /// <summary>
    /// Stores the date of the payroll/bookkeeping last query, now, for the content (hash) the
    /// orchestrator handed the routine (AtualizarDataUltimaConsultaFolhaEscrita.Execute). A
    /// connection that is not open is reported through erroConexao and nothing is written. The
    /// command is a value the project does not have (TextosRotinas); the values are bound as its parameters.
    /// </summary>
    public class AtualizarDataUltimaConsultaFolhaEscritaMetodos
    {
        public void Execute(string hash, MultiConexaoSybase conexao, ref bool erroConexao)
        {
            if (conexao == null || !((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)conexao).IsConexaoAberta())
            {
                erroConexao = true;
                return;
            }

            ODBCManager comando = new ODBCManager { CommandModel = TextosRotinas.SqlAtualizarDataUltimaConsultaFolhaEscrita, TableName = TextosRotinas.TabelaDataUltimaConsulta };
            comando.AddArgumentsValue(TextosRotinas.ParametroHash, hash);
            comando.AddArgumentsValue(TextosRotinas.ParametroData, DateTime.Now);
            conexao.ExecuteCommand(comando, false);
        }
    }
}
