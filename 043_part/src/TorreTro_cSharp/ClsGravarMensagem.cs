using ConexoesDBODBC.Sybase;

namespace TorreTro
{
    /// <summary>
    /// The service's log as the socket starters call it: the log 꽀.EventLogServico (message, thread, module,
    /// mode, connection).
    /// </summary>
    public static class ClsGravarMensagem
    {
        public static void SalvarMensagem(string mensagem, string nomeThread, string modulo, string modo, MultiConexaoSybase conexao)
        {
            global::꽀.EventLogServico.IncluirLog(mensagem, nomeThread, modulo, modo, conexao);
        }
    }
}
