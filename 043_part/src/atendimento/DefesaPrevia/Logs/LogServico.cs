namespace atendimento.DefesaPrevia.Logs
{
    /// <summary>
    /// The log of the DeRE defence services: the service's group log 꽀.LogGrupo (GEATENDIMENTOLOG rows)
    /// under the name these callers use.
    /// </summary>
    public class LogServico : 꽀.LogGrupo
    {
    }
}
