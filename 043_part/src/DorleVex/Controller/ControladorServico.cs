namespace DorleVex.Controller
{
    /// <summary>
    /// The controller of the service a note-batch conversion runs in (ProcessamentoLote, service
    /// mode): whether it is running, and its execution's interruption, which the conversion checks
    /// before each note and during its waits. Written from its caller.
    /// </summary>
    public class ControladorServico
    {
        private readonly ControleExecucao execucao = new ControleExecucao();

        public bool EmExecucao { get; set; }

        public ControleExecucao Execucao
        {
            get { return this.execucao; }
        }
    }
}
