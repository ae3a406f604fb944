using atendimento.Enums;

namespace Modelos
{
    /// <summary>
    /// Log of the web API clients (ApiClient, IntegrationService): the service's group log 꽀.LogGrupo
    /// (GEATENDIMENTOLOG rows) under the name these callers use.
    /// </summary>
    public class Logger : 꽀.LogGrupo
    {
        public void Log(string message, long type, long dataCenterType, SolutionCodes solution)
        {
            this.GravarLog(message, type, dataCenterType, solution);
        }
    }
}
