using ConexoesDBODBC.Sybase;

namespace Registro
{
    /// <summary>
    /// Log of the messaging helpers (UtilHelpers): the service's log 꽀.EventLogServico (the window's
    /// ControleEventLog), which takes the same message, thread, origin, type and connection.
    /// </summary>
    public static class LogHelpers
    {
        public static void Gravar(string mensagem, string nomeThread, string origem, string tipo, MultiConexaoSybase conexao)
        {
            꽀.EventLogServico.IncluirLog(mensagem, nomeThread, origem, tipo, conexao);
        }
    }
}
