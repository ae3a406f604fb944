using atendimento.Enums;

namespace Transfer
{
    /// <summary>
    /// The rules a record of a transfer table is sent under (OnvioPublicationProcessor), written from
    /// it in the form of the window's Onvio action thread (058 ThreadAcaoOnvio): the job's
    /// destination, the job's stop request that ends the pass after the record (ibParar), the pause
    /// of the socket communication that does too (ibPararComunicacaoOnvio), and the table log's
    /// action code, cleared after each record.
    /// </summary>
    public class TransferRules
    {
        private readonly global::꽀.DadosTabelaServico table;
        private readonly global::꽀.ControleDestino job;

        public TransferRules(global::꽀.DadosTabelaServico table, global::꽀.ControleDestino job)
        {
            this.table = table;
            this.job = job;
        }

        public DestinationType Destination()
        {
            return this.job.TipoDestino();
        }

        public bool SingleRecord()
        {
            return this.job.Parado();
        }

        public bool WaitRequested()
        {
            return this.job.IntegracaoComErro();
        }

        public void ResetCounter(long value)
        {
            this.table.Log.DefinirCodigoAcao(value);
        }

        /// <summary>The table's log, which the sender writes the record's messages to.</summary>
        public global::꽀.LogGrupo Log()
        {
            return this.table.Log;
        }
    }
}
