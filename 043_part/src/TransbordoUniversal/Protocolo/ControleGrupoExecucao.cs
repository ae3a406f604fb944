namespace TransbordoUniversal
{
    /// <summary>
    /// The control of the package's execution group (ExecutorProtocolo, RemocaoProtocolo): the
    /// service's job 꽀.ControleDestino, finalized when the manager stops it.
    /// </summary>
    public class ControleGrupoExecucao : global::꽀.ControleDestino
    {
        public bool hasFinalizeGroup()
        {
            return this.Parado();
        }
    }
}
