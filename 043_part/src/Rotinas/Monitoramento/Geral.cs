using ConexoesDBODBC.Sybase;

namespace Monitoramento
{
    /// <summary>
    /// Process-wide mode and log of the routines (Rotinas): the service's log 꽀.EventLogServico (the window's
    /// ControleEventLog, 058) and its data-center mode.
    /// </summary>
    public static class Geral
    {
        public static bool IsDataCenter
        {
            get { return 꽀.EventLogServico.DataCenter; }
        }

        public static void GravarLog(string mensagem, string nomeThread, string origem, string tipo, MultiConexaoSybase conexao)
        {
            꽀.EventLogServico.IncluirLog(mensagem, nomeThread, origem, tipo, conexao);
        }
    }
}
