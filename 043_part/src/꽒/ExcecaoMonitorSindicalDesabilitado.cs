using System;

namespace 꽒
{
    /// <summary>
    /// The collective-agreement monitoring is not enabled for the client (MonitorSindical client); its job stops on it. Written from its callers.
    /// </summary>
    public class ExcecaoMonitorSindicalDesabilitado : Exception
    {
        public ExcecaoMonitorSindicalDesabilitado(string mensagem) : base(mensagem) { }
    }
}
