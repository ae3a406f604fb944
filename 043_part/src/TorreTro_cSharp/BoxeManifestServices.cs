/*
 * Defines the WebSocket service for the Boxe manifest event. Every topic string is built from
 * EventoName plus global constants, so changing that one constant renames all of them together.
 * CloseReceive hands received JSON to a BoxeEventRequest. The two-argument TransmissionFormat
 * builds an outgoing message from the transmission prefix followed by a serialized
 * ClientRequestResponse.
 */
using ConexoesDBODBC.Sybase;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests;
using System;

namespace TorreTro_cSharp
{
    public class BoxeManifestServices : AbstractWebSocketService
    {
        public string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_BOXE_MANIFEST;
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
            // The out flag is always cleared, so this path never asks the caller to stop sending.
            // The request is processed with the Boxe activation type from ProcessTypeActivation.
            desativarenvia = false;
            BoxeEventRequest boxeEventRequest = new BoxeEventRequest();
            boxeEventRequest.ClienteRecebendoEventoEnviar(json, conexaoadmin, atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices.ProcessTypeActivation.Boxe);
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
            // Guid.Parse throws if either id from the response is null or not a valid GUID, and
            // then no message is built.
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
