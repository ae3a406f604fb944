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
            get { return this.Acao as QueueRecord; }
            set { this.Acao = value; }
        }

        public void SetConnection(MultiConexaoSybase connection)
        {
            this.DefinirConexao(connection);
        }

        public void Register(long queueId, string identifier, WarningType warning, string description)
        {
            this.InserirAvisoRegistro(queueId, identifier, warning, description);
        }
    }
}
