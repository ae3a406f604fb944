using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace ReinfServices
{
    /// <summary>
    /// The query of a sent Reinf lot, as the transmitter runs it: the service's Reinf return query
    /// 꽋.TransmissaoReinf (the lot's protocol asked of the Reinf service, its answer handed to the
    /// return processor), given the transmitter's connection, message, log and job.
    /// </summary>
    public class ReinfQueryService : 꽋.TransmissaoReinf
    {
        public MultiConexaoSybase Connection
        {
            get { return this.꽰(); }
            set { this.꽀(value); }
        }

        public 꽷.DadosAcaoOnvioServico CurrentMessage
        {
            get { return this.꽿꾆; }
            set { this.꽿꾆 = value; }
        }

        public 꽀.LogGrupo Logger
        {
            get { return this.꼲(); }
            set { this.꽀(value); }
        }

        /// <summary>The job the query runs under (what the return processor checks for a stop).</summary>
        public 꽀.ControleDestino Control
        {
            get { return this.꽋(); }
            set { this.꽀(value); }
        }

        public GeneralReturns Execute()
        {
            return this.TransmitirReinf();
        }
    }
}
