namespace IngestaoS1200
{
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using Dominio.AgenteDorleVex.Domain.ESocial.Api;

    /// <summary>
    /// Records the outcome of one send on the event's row of the ingestion table
    /// (S1200PipelineIngestao): published (situation 1) with the HTTP code; a result with the
    /// identifier the API knows the event by, published or in error (situation 2) with its
    /// message; or, for an error worth retrying, the code and message with the event still waiting
    /// (situation 0). The commands and their parameter names are in TextosS1200 (not in the project); the values
    /// are bound as parameters.
    /// </summary>
    internal static class AtualizadorSituacao
    {
        private const int SituacaoAguardando = 0;
        private const int SituacaoPublicada = 1;
        private const int SituacaoErro = 2;

        public static void Atualizar(MultiConexaoSybase conexao, string numeroOrdem, int codigoStatus)
        {
            ODBCManager comando = Comando(TextosS1200.SqlAtualizarPublicado());
            comando.AddArgumentsValue(TextosS1200.ParametroSituacao(), SituacaoPublicada);
            comando.AddArgumentsValue(TextosS1200.ParametroCodigoHttp(), codigoStatus);
            comando.AddArgumentsValue(TextosS1200.ParametroNumeroOrdem(), numeroOrdem);
            ComandoBanco.Executar(conexao, comando);
        }

        public static void Atualizar(MultiConexaoSybase conexao, string numeroOrdem, int codigoStatus, string mensagem)
        {
            ODBCManager comando = Comando(TextosS1200.SqlAtualizarPendente());
            comando.AddArgumentsValue(TextosS1200.ParametroSituacao(), SituacaoAguardando);
            comando.AddArgumentsValue(TextosS1200.ParametroCodigoHttp(), codigoStatus);
            comando.AddArgumentsValue(TextosS1200.ParametroMensagem(), mensagem ?? string.Empty);
            comando.AddArgumentsValue(TextosS1200.ParametroNumeroOrdem(), numeroOrdem);
            ComandoBanco.Executar(conexao, comando);
        }

        public static void Atualizar(MultiConexaoSybase conexao, string numeroOrdem, string identificador, int codigoStatus, string mensagem, bool sucesso)
        {
            ODBCManager comando = Comando(TextosS1200.SqlAtualizarResultado());
            comando.AddArgumentsValue(TextosS1200.ParametroSituacao(), sucesso ? SituacaoPublicada : SituacaoErro);
            comando.AddArgumentsValue(TextosS1200.ParametroCodigoHttp(), codigoStatus);
            comando.AddArgumentsValue(TextosS1200.ParametroMensagem(), mensagem ?? string.Empty);
            comando.AddArgumentsValue(TextosS1200.ParametroIdentificador(), identificador ?? string.Empty);
            comando.AddArgumentsValue(TextosS1200.ParametroNumeroOrdem(), numeroOrdem);
            ComandoBanco.Executar(conexao, comando);
        }

        private static ODBCManager Comando(string sql)
        {
            return new ODBCManager { CommandModel = sql, TableName = Recursos.Textos.TabelaIngestao() };
        }
    }
}
