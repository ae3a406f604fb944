namespace TorreTro.Acoes
{
    /// <summary>
    /// The log of an action (AcaoBase), written through the helper of the worker that runs it.
    /// </summary>
    public interface IRegistroLog
    {
        void Registrar(string mensagem);
    }
}
