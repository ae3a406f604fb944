namespace Monitoramento
{
    /// <summary>
    /// Names of the service's threads by OS thread id (MonitorThreads): the service's
    /// 꽷.ThreadNameRegistry, where each worker registers itself, under the name this caller uses.
    /// </summary>
    public class NomesThreads : 꽷.ThreadNameRegistry
    {
        public string ObterNome(int idOsThread)
        {
            return this.GetName(idOsThread);
        }
    }
}
