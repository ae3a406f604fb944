using atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices;
using ConexoesDBODBC.Sybase;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests
{
    /// <summary>
    /// A Boxe or manifest event received from the socket (BoxeManifestServices): queued with its
    /// activation type by the service's 꼨.ManifestStepService, whose pending activations the Boxe
    /// group processes later.
    /// </summary>
    public class BoxeEventRequest : 꼨.ManifestStepService
    {
        public void ClienteRecebendoEventoEnviar(string json, MultiConexaoSybase conexao, ProcessTypeActivation tipo)
        {
            this.RegisterActivation(json, conexao, tipo);
        }
    }
}
