using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Transfer;

namespace Core
{
    /// <summary>
    /// Writes a warning for a record of the publication queue (OnvioPublicationProcessor): the
    /// service's warnings 꽀.InteracaoBancoServico, which write one for a record (its identifier) of an action (its
    /// code), with the action's table.
    /// </summary>
    public class WarningRecorder : global::꽀.InteracaoBancoServico
    {
        public QueueRecord Record
        {
            get { return this.꼨꽒 as QueueRecord; }
            set { this.꼨꽒 = value; }
        }

        public void SetConnection(MultiConexaoSybase connection)
        {
            this.꽀(connection);
        }

        public void Register(long queueId, string identifier, WarningType warning, string description)
        {
            this.꽀(queueId, identifier, warning, description);
        }
    }
}
