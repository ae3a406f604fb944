using ConexoesDBODBC.Sybase;

namespace TorreTro
{
    /// <summary>
    /// The service's log as the socket starters call it: the log 꽀.꼟 (message, thread, module,
    /// mode, connection).
    /// </summary>
    public static class ClsGravarMensagem
    {
        public static void SalvarMensagem(string mensagem, string nomeThread, string modulo, string modo, MultiConexaoSybase conexao)
        {
            global::꽀.꼟.꽀(mensagem, nomeThread, modulo, modo, conexao);
        }
    }
}
