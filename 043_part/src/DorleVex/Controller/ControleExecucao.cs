namespace DorleVex.Controller
{
    /// <summary>
    /// The execution of the conversion service (ControladorServico.Execucao): once interrupted, it
    /// stays interrupted. Written from its caller.
    /// </summary>
    public class ControleExecucao
    {
        private volatile bool interrompida;

        public bool Interrompida()
        {
            return this.interrompida;
        }

        public void Interromper()
        {
            this.interrompida = true;
        }
    }
}
