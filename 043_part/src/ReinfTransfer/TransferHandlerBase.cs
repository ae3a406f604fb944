using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace Messaging
{
    /// <summary>
    /// Base of a transfer handler: the action processor 꽀.ProcessarAcaoServico that the integration worker hands each
    /// action of its group, under the names these handlers use. The worker calls 꽀(destination),
    /// which runs the handler's Process; its client (the worker's service client) is the Processor,
    /// and the Control is the job (꽀.ControleDestino) the action runs under.
    /// </summary>
    public abstract class TransferHandlerBase : 꽀.ProcessarAcaoServico
    {
        public override GeneralReturns ProcessarLinhaAcao(DestinationType destino)
        {
            return this.Process(destino);
        }

        public virtual GeneralReturns Process(DestinationType destination)
        {
            return base.ProcessarLinhaAcao(destination);
        }

        /// <summary>Ties the action's log to the action before the run (꽀.ProcessarAcaoServico.꾉()).</summary>
        protected void Initialize()
        {
            this.Inicializar();
        }

        protected MessageProcessor Processor
        {
            get { return this.ClienteServico as MessageProcessor; }
        }

        protected MultiConexaoSybase Connection
        {
            get { return this.Conexao; }
        }

        protected 꽀.ControleDestino Control
        {
            get { return this.ControleDestino; }
        }
    }
}
