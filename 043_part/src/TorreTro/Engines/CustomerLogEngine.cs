using atendimento;
using atendimento.Enums;

namespace TorreTro.Engines
{
    /// <summary>An engine's log lines (058 GravaLog: text, type and data-center type); nothing when the engine has no log.</summary>
    public class CustomerLogEngine
    {
        private readonly GravaLog gravaLog;

        public CustomerLogEngine(GravaLog gravaLog)
        {
            this.gravaLog = gravaLog;
        }

        public void SetCustomerInformation(string information, long type, long dataCenterType, SolutionCodes solution)
        {
            if (this.gravaLog != null)
            {
                this.gravaLog.gravarLog(information, type, dataCenterType);
            }
        }
    }
}
