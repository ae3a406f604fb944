using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>
    /// Base of the DeRE queue processors: the action processor 꽀.ProcessarAcaoServico that the integration worker
    /// hands each action of its group, under the names the DeRE framework uses. The worker calls
    /// 꽀(destination), which runs Executar; the transmitter is the worker's service client, and the
    /// queue job is the job (꽀.ControleDestino) the action runs under.
    /// </summary>
    public abstract class TransmissorBatchBase : 꽀.ProcessarAcaoServico
    {
        public override GeneralReturns ProcessarLinhaAcao(DestinationType destino)
        {
            return this.Executar(destino);
        }

        public virtual GeneralReturns Executar(DestinationType pDestinationType)
        {
            return base.ProcessarLinhaAcao(pDestinationType);
        }

        /// <summary>Ties the action's log to the action before the run (꽀.ProcessarAcaoServico.꾉()).</summary>
        protected void FncInicializar()
        {
            this.Inicializar();
        }

        protected TransmissorClienteBase oTransmissor
        {
            get { return this.ClienteServico as TransmissorClienteBase; }
        }

        protected MultiConexaoSybase oMultiConexaoSybase
        {
            get { return this.Conexao; }
        }

        protected 꽀.ControleDestino oJobFila
        {
            get { return this.ControleDestino; }
        }
    }
}
