namespace DominioESocialService.Metodos.ESocial
{
    using System;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DominioESocialService.Util;

    /// <summary>
    /// Stores the date of the payables' last query, now, for the content (hash) the orchestrator
    /// handed the routine (AtualizarDataUltimaConsultaContasPagar.Execute). The command is a value
    /// the project does not have (TextosRotinas); the values are bound as its parameters.
    /// </summary>
    public class AtualizarDataUltimaConsultaContasPagarMetodos
    {
        public void Execute(string hash, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosRotinas.SqlAtualizarDataUltimaConsultaContasPagar, TableName = TextosRotinas.TabelaDataUltimaConsulta };
            comando.AddArgumentsValue(TextosRotinas.ParametroHash, hash);
            comando.AddArgumentsValue(TextosRotinas.ParametroData, DateTime.Now);
            conexao.ExecuteCommand(comando, false);
        }
    }
}
