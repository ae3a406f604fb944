using ConexoesDBODBC.Sybase;

namespace TorreTro.Observability
{
    /// <summary>
    /// The observability log of the service's update tasks (GitHubApiClient): while it is active
    /// (the default), each entry goes to the service's log (꽀.EventLogServico) with its category as the entry's
    /// origin; switched off, entries are dropped.
    /// </summary>
    public static class GerenciadorTelemetriaObservability
    {
        public static bool Ativo { get; set; } = true;

        public static void LogarSeAtivo(string mensagem, string nomeThread, string categoria, string origem, MultiConexaoSybase conexao)
        {
            if (!Ativo)
            {
                return;
            }
            global::꽀.EventLogServico.IncluirLog(mensagem, nomeThread, origem + ":" + categoria, string.Empty, conexao);
        }
    }
}
