using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace atendimento.Transmissao.OnvioMessenger.DAO
{
    /// <summary>
    /// Data access of the messenger's actions: the connection it works on, and the log of the
    /// action service, written to the service log on that connection.
    /// </summary>
    public class ActionDBDAO
    {
        protected MultiConexaoSybase Connection { get; private set; }

        public void SetGenericConnection(MultiConexaoSybase connection)
        {
            this.Connection = connection;
        }

        public void SetLogDB(string message, long type, long code, SolutionCodes solution)
        {
            global::꽀.EventLogServico.IncluirLog(message, System.Threading.Thread.CurrentThread.Name, FieldsDAO.LOG_ACTION_SERVICE_ORIGIN, string.Empty, this.Connection);
        }
    }
}
