using atendimento.Enums;
using Transfer;

namespace Processing
{
    /// <summary>
    /// The sender of a queue processor's records (OnvioPublicationProcessor): the service's Onvio
    /// action processor 꽷.ProcessarAcaoOnvioServico, which the worker of the same groups registers (꽋.꽋꾅). The rules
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
                this.꼨꼛 = value == null ? null : value.Log();
            }
        }

        public QueueRecord Record
        {
            get { return this.꼨꽅 as QueueRecord; }
            set { this.꼨꽅 = value; }
        }

        public QueryBuilder QueryBuilder
        {
            get { return new QueryBuilder(this.꼨꽧, this.꼨꽅); }
        }

        public GeneralReturns Send(DestinationType destination)
        {
            return this.꽀(destination);
        }

        public void Reset()
        {
            this.꾈();
        }
    }
}
