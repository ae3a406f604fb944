namespace DominioESocialService.Metodos.ESocial
{
    using System;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DominioESocialService.Util;

    /// <summary>
    /// Stores the date of the integrated payroll's last query, now, for the content (hash) the
    /// orchestrator handed the routine (AtualizarDataUltimaConsultaFolhaIntegrado.Execute), on the
    /// connection it is given (the routine builds it with the same one). The command is a value the project
    /// does not have (TextosRotinas); the values are bound as its parameters.
    /// </summary>
    public class AtualizarDataUltimaConsultaFolhaIntegradoMetodos
    {
        private readonly MultiConexaoSybase conexao;

        public AtualizarDataUltimaConsultaFolhaIntegradoMetodos(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Execute(string hash, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosRotinas.SqlAtualizarDataUltimaConsultaFolhaIntegrado, TableName = TextosRotinas.TabelaDataUltimaConsulta };
            comando.AddArgumentsValue(TextosRotinas.ParametroHash, hash);
            comando.AddArgumentsValue(TextosRotinas.ParametroData, DateTime.Now);
            (conexao ?? this.conexao).ExecuteCommand(comando, false);
        }
    }
}
