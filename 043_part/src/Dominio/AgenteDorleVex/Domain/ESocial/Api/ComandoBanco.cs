namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Runs a command of the ingestion on the given connection, outside any transaction of the
    /// caller (the ingestion tables are written row by row).
    /// </summary>
    internal static class ComandoBanco
    {
        public static int Executar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ConexoesDBODBC.Util.ODBCManager comando)
        {
            return conexao.ExecuteCommand(comando, false);
        }
    }
}
