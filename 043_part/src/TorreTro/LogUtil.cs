using ConexoesDBODBC.Sybase;

namespace TorreTro
{
    /// <summary>
    /// The event log of the socket notification handlers: the service's event log (꽀.EventLogServico) under the
    /// name these callers use; an entry goes with the connection the handler works on, or with the
    /// customer's registration number (the office's serial, the same for every entry of the
    /// service's log, which is the office's own).
    /// </summary>
    public static class LogUtil
    {
        public static void Write(string message, string threadName, string operation, string type, MultiConexaoSybase cx)
        {
            global::꽀.EventLogServico.IncluirLog(message, threadName, operation, type, cx);
        }

        public static void Write(string message, string threadName, string operation, string type, string customerRegistrationNumber)
        {
            global::꽀.EventLogServico.IncluirLog(message, threadName, operation, type);
        }
    }
}
