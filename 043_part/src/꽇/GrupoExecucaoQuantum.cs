namespace 꽇
{
    /// <summary>
    /// The worker IntegrationWorkerManager creates for the Quantum group, written from that caller:
    /// an integration worker (꽷.IntegrationWorker) that runs the group's actions with the default processor and
    /// service client; the group's own components are not in the checkout.
    /// </summary>
    public class GrupoExecucaoQuantum : 꽷.IntegrationWorker
    {
    }
}
