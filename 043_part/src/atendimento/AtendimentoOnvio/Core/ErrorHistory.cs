using System.Threading;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// Records the errors the platform reports for the URL-short services' requests in the
    /// service's event log (꽀.EventLogServico), with the thread that met them.
    /// </summary>
    public static class ErrorHistory
    {
        public static void Register(string pMessage)
        {
            꽀.EventLogServico.IncluirLog(pMessage, Thread.CurrentThread.Name, StringsValue._strOrigemErro, StringsValue._strTipoLogErro);
        }
    }
}
