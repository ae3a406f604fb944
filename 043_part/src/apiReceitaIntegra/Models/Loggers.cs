using atendimento.Enums;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The log the Receita Integra services and repositories write to: the service's group log
    /// 꽀.꼝 (GEATENDIMENTOLOG rows) they are given, under the name these callers use.
    /// </summary>
    public class Loggers
    {
        private readonly 꽀.꼝 log;

        public Loggers(꽀.꼝 log)
        {
            this.log = log;
        }

        public void WriteLog(string message, int type, int dataCenterType, SolutionCodes solution)
        {
            this.log.꽀(message, type, dataCenterType, solution);
        }
    }
}
