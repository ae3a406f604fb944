using ConexoesDBODBC.Sybase;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests;

namespace TorreTro_cSharp
{
    /// <summary>
    /// A socket service that WebSocketOnvio and WebSocketOnvioIceberg register per execution group,
    /// written from its implementers (BoxeManifestServices, ContaAzulAccountPlanService) and the
    /// starter that runs it: its event name and the topic, transmission and token texts built from
    /// it, the handling of a received event, the reply to the channel's context, and whether it
    /// answers with a password. WebSocketServiceStarter hands each one to the socket manager.
    /// </summary>
    public interface AbstractWebSocketService
    {
        string EventoName();

        string GetEventsEventTopic();

        string GetEventTransmissionFormat();

        string GetTokenEventTopic();

        void CloseReceive(string json, MultiConexaoSybase conexaoadmin, out bool desativarenvia);

        string TransmissionFormat();

        string TransmissionFormat(CloseResponse response, MultiConexaoSybase conexaoSybase);

        bool PossuiSenhaRetorno();
    }
}
