namespace Servicos
{
    /// <summary>
    /// Starts and ends the execution agents: the action dispatcher (Kernel) and the update
    /// manager (ProcessManagerAtualiza).
    /// </summary>
    public class Launcher
    {
        /// <summary>Ends the agents, so that an update can replace the program's files.</summary>
        public virtual void Encerrar()
        {
            Kernel.Stop();
            ProcessManagerAtualiza.Stop();
        }

        /// <summary>Resumes the dispatch of actions (after an update that did not start).</summary>
        public virtual void Retomar()
        {
            Kernel.Start(this);
        }
    }
}
