/*
 * Implements the WebSocket service for the ContaAzulAccountPlanService event. Topic names come
 * from the event name plus global constants. CloseReceive passes received JSON, together with the
 * admin connection, to a ContaAzulAccountPlanRequest. Replies are built as the transmission prefix
 * followed by a serialized ClientRequestResponse. A separate return event has its own token topic,
 * which uses a different suffix.
 */
using ConexoesDBODBC.Sybase;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests;
using System;

namespace TorreTro_cSharp
{
    public class ContaAzulAccountPlanService : AbstractWebSocketService
    {
        public string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_PLANO_CONTAS_CONTA_AZUL;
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

        public void CloseReceive(string json, MultiConexaoSybase conexaoadmin, out bool desativarenvia)
        {
            // The out flag is always set to false, so this service never tells the caller to
            // disable sending.
            desativarenvia = false;
            ContaAzulAccountPlanRequest contaAzulAccountPlanRequest = new ContaAzulAccountPlanRequest();
            contaAzulAccountPlanRequest.ClienteRecebendoEventoEnviar(json, conexaoadmin);
        }
        public string TransmissionFormat()
        {
            return this.GetEventsEventTopic();
        }
        public string GetRetornoTokenEventTopic()
        {
            // Combines the return event name with SUFIXO_TOKEN_RETORNO, not the SUFIXO_TOKEN used
            // by GetTokenEventTopic.
            return this.EventoRetornoName() + VariaveisGlobaisConstantes.SUFIXO_TOKEN_RETORNO;
        }
        public string EventoRetornoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_RETORNO_PLANO_CONTAS_CONTA_AZUL;
        }
        public string TransmissionFormat(CloseResponse response, MultiConexaoSybase conexaoSybase)
        {
            ClientRequestResponse retorno = new ClientRequestResponse();
            // IdFilial receives the token topic, the same string GetEventTransmissionFormat embeds
            // in the prefix. Guid.Parse below throws on a null or malformed id from the response.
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
