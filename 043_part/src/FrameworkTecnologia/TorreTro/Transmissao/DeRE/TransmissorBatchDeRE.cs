/*
 * Runs one queued DeRE batch action. Executar initializes the base batch state and gives the
 * shared Sybase connection to the transmitter. When the transmitter is a TransmissorDeREBase it
 * also gets the job-queue object. The method then dispatches on the action's transfer table,
 * either to send an informative or to query a return. If the job queue reports it is stopped,
 * nothing is sent and RetryRequest is returned instead.
 */
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using ConexoesDBODBC.Sybase;
using FrameworkTecnologia.TorreTro.Entidades.FilaDeRE;
using FrameworkTecnologia.TorreTro.Entidades.Observacoes;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    public class TransmissorBatchDeRE : TransmissorBatchBase
    {
        /// <summary>
        /// Hard cast of the base class's transmitter: a non-matching type throws
        /// InvalidCastException, whereas the as-check in Executar simply skips it.
        /// </summary>
        private TransmissorDeREBase FncTransmissorDeRE()
        {
            return (TransmissorDeREBase)oTransmissor;
        }

        public override GeneralReturns Executar(DestinationType pDestinationType)
        {
            GeneralReturns oRetorno = GeneralReturns.Error;

            // Runs before the transmitter is configured, because the following lines use
            // oTransmissor, oMultiConexaoSybase and oJobFila from the base class.
            FncInicializar();
            oTransmissor.FncSetConexao(oMultiConexaoSybase);
            TransmissorDeREBase oTransmissorDeREBase = oTransmissor as TransmissorDeREBase;
            if (oTransmissorDeREBase != null)
            {
                // Of the two actions, only ConsultarRetorno uses the queue; it forwards it to the
                // lote query worker.
                oTransmissorDeREBase.FncSetJobFila(oJobFila);
            }
            if (!oJobFila.Parado())
            {
                // Any table other than these two leaves the result at its initial Error.
                switch (Acao.Tabela().Tabela())
                {
                    case TransferTables.DeREEnvioInformativo:
                        oRetorno = ExecutarTransmissorDeREEnvioInformativo();
                        break;

                    case TransferTables.DeREConsultaRetorno:
                        oRetorno = ExecutarTransmissorDeREConsultarRetorno();
                        break;
                }
            }
            else
            {
                oRetorno = GeneralReturns.RetryRequest;
            }
            return oRetorno;
        }

        private GeneralReturns ExecutarTransmissorDeREEnvioInformativo()
        {
            return this.FncTransmissorDeRE().EnviarInformativo();
        }

        private GeneralReturns ExecutarTransmissorDeREConsultarRetorno()
        {
            return this.FncTransmissorDeRE().ConsultarRetorno();
        }
    }
}
