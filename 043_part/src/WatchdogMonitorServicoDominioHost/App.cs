using ConexoesDBODBC.Sybase;

namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// Process-wide mode and log of the monitors (MonitorLicitaNet): the service's log 꽀.EventLogServico (the
    /// window's ControleEventLog, 058) and its data-center mode, under the names this caller uses.
    /// </summary>
    public static class App
    {
        public static bool DataCenter
        {
            get { return 꽀.EventLogServico.DataCenter; }
        }

        public static void GravaLog(string mensagem, string nomeThread, string origem, string tipo, MultiConexaoSybase conexao)
        {
            꽀.EventLogServico.IncluirLog(mensagem, nomeThread, origem, tipo, conexao);
        }
    }
}
