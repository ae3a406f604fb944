using atendimento.Enums;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The log the Receita Integra services and repositories write to: the service's group log
    /// 꽀.LogGrupo (GEATENDIMENTOLOG rows) they are given, under the name these callers use.
    /// </summary>
    public class Loggers
    {
        private readonly 꽀.LogGrupo log;

        public Loggers(꽀.LogGrupo log)
        {
            this.log = log;
        }

        public void WriteLog(string message, int type, int dataCenterType, SolutionCodes solution)
        {
            this.log.GravarLog(message, type, dataCenterType, solution);
        }
    }
}
