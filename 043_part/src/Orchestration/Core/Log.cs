using atendimento.Enums;

namespace OrchestrationCore
{
    /// <summary>
    /// The log an orchestrator writes to (WebSocketOrchestrator: Log.Write(message, type, data-center
    /// type, solution)): its worker's group log 꽀.LogGrupo.
    /// </summary>
    public class Log
    {
        private readonly 꽀.LogGrupo registro;

        public Log(꽀.LogGrupo registro)
        {
            this.registro = registro;
        }

        public void Write(string message, long type, long dataCenterType, SolutionCodes solution)
        {
            this.registro.GravarLog(message, type, dataCenterType, solution);
        }
    }
}
