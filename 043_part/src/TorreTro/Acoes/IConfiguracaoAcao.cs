namespace TorreTro.Acoes
{
    /// <summary>
    /// The run interval of an action, in minutes, held by the worker that runs it: the action may
    /// change it (DominioVigenciaAcao lengthens it after consecutive failures) and the worker sleeps
    /// that long between runs.
    /// </summary>
    public interface IConfiguracaoAcao
    {
        int ObterIntervalo();

        void DefinirIntervalo(int intervalo);
    }
}
