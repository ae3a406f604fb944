using atendimento.Enums;
using Transfer;

namespace Processing
{
    /// <summary>
    /// The sender of a queue processor's records (OnvioPublicationProcessor): the service's Onvio
    /// action processor 꽷.ProcessarAcaoOnvioServico, which the worker of the same groups registers (꽋.ThreadAcaoOnvioGlobalServico). The rules
    /// tie it to the record's table log, as the worker does before each send; Send runs the record
    /// against the destination; Reset starts it from an empty action; QueryBuilder selects the
    /// current record.
    /// </summary>
    public class SenderFactory : 꽷.ProcessarAcaoOnvioServico
    {
        private TransferRules rules;

        public TransferRules Rules
        {
            get { return this.rules; }
            set
            {
                this.rules = value;
                this.Log = value == null ? null : value.Log();
            }
        }

        public QueueRecord Record
        {
            get { return this.Acao as QueueRecord; }
            set { this.Acao = value; }
        }

        public QueryBuilder QueryBuilder
        {
            get { return new QueryBuilder(this.Conexao, this.Acao); }
        }

        public GeneralReturns Send(DestinationType destination)
        {
            return this.ProcessarLinhaAcao(destination);
        }

        public void Reset()
        {
            this.CriarAcaoPadrao();
        }
    }
}
