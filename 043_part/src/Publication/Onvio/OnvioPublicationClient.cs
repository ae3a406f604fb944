using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Transfer;

namespace Onvio
{
    /// <summary>
    /// The client a publication processor sends through (OnvioPublicationProcessor): the service's
    /// Onvio client 꽋.RequisicaoOnvioGlobalServico, which the worker of the same groups registers (꽋.ThreadAcaoOnvioGlobalServico), under the names
    /// the processor calls, in the order the worker prepares it: its log, its connection, the
    /// destination, then the session (Disconnect waits for it, as the window's aguardarLogin). The
    /// rules of the table being sent give it that table's log.
    /// </summary>
    public class OnvioPublicationClient : 꽋.RequisicaoOnvioGlobalServico
    {
        public void SetServiceConfig(global::꽀.LogGrupo log)
        {
            this.꽀(log);
        }

        public void SetConnection(MultiConexaoSybase connection)
        {
            ((꽫.ClienteRestIntegracaoBase)this).꽀(connection);
        }

        public void SetDestination(DestinationType destination, bool forceSession)
        {
            this.DefinirDestino(destination, forceSession);
        }

        public void Disconnect()
        {
            this.GarantirSessao();
        }

        public void SetRules(TransferRules rules)
        {
            if (rules != null)
            {
                this.꽀(rules.Log());
            }
        }
    }
}
