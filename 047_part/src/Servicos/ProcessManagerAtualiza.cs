using AgenteExecucaoAssistenteVirtual;

namespace Servicos
{
    /// <summary>Runs the update agent (AgenteAtualizacao) for the kernel's launcher.</summary>
    public static class ProcessManagerAtualiza
    {
        private static readonly object sync = new object();
        private static AgenteAtualizacao agente;

        public static void Start()
        {
            lock (sync)
            {
                if (agente != null && agente.IsRunning())
                    return;
                agente = new AgenteAtualizacao(typeof(AgenteAtualizacao).Name);
                agente.DefinirLauncher(Kernel.Launcher);
                agente.Start(true);
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                agente?.Stop(false);
                agente = null;
            }
        }
    }
}
