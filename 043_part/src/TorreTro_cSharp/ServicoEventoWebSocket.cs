using System;
using ConexoesDBODBC.Sybase;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests;

namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket services the starters register whose classes the checkout does not hold, written
    /// from the starters and from the two it holds (BoxeManifestServices, ContaAzulAccountPlanService):
    /// topic, transmission and token texts built from the event name, the reply to the channel's
    /// context, no password. Each service's event name, and the queue a received event would wait in
    /// for its group's processor, are not in the project: they fail plainly.
    /// </summary>
    public abstract class ServicoEventoWebSocket : AbstractWebSocketService
    {
        public virtual string EventoName()
        {
            throw new NotSupportedException("O nome do evento WebSocket de " + this.GetType().Name + " não faz parte do projeto.");
        }

        public string GetEventsEventTopic()
        {
            return VariaveisGlobaisConstantes.PREFIXO_TOPICO_EVENTOS + this.EventoName();
        }

        public string GetEventTransmissionFormat()
        {
            return VariaveisGlobaisConstantes.PREFIXO_TRANSMISSAO_BASE + this.GetTokenEventTopic() + VariaveisGlobaisConstantes.SEPARADOR_TRANSMISSAO;
        }

        public string GetTokenEventTopic()
        {
            return this.EventoName() + VariaveisGlobaisConstantes.SUFIXO_TOKEN;
        }

        public virtual void CloseReceive(string json, MultiConexaoSybase conexaoadmin, out bool desativarenvia)
        {
            throw new NotSupportedException("A fila dos eventos recebidos pelos serviços WebSocket (tabela e SQL) não faz parte do projeto.");
        }

        public string TransmissionFormat()
        {
            return this.GetEventsEventTopic();
        }

        public string TransmissionFormat(CloseResponse response, MultiConexaoSybase conexaoSybase)
        {
            ClientRequestResponse retorno = new ClientRequestResponse();
            retorno.IdFilial = this.GetTokenEventTopic();
            retorno.VgtAgreementNumber = VariaveisGlobaisDadosEmpresa.VgtAgreementNumber;
            retorno.EventTypeSource = Guid.Parse(response.EventGuid());
            retorno.DatabaseClientId = Guid.Parse(response.ClientGuid());
            return this.GetEventTransmissionFormat() + Newtonsoft.Json.JsonConvert.SerializeObject(retorno);
        }

        public bool PossuiSenhaRetorno()
        {
            return false;
        }
    }
}
