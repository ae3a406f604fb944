namespace 꽇
{
    /// <summary>
    /// The log of the banking integration (ProcessadorIntegracaoBancaria and its transmission
    /// steps): its callers use exactly the job log's members (꽀.LogGrupo: connection, execution group,
    /// transfer table, action code, and the entry with its type, data-center type and solution
    /// code), so it is that log under the banking integration's name.
    /// Written from its callers.
    /// </summary>
    public class LogIntegracaoBancaria : global::꽀.LogGrupo
    {
    }
}
