using atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices;
using ConexoesDBODBC.Sybase;

namespace Communication
{
    /// <summary>
    /// Receives a manifest message (Messages.ManifestHandler): queued with its activation type by the
    /// service's 꼨.ManifestStepService, as the Boxe events are.
    /// </summary>
    public class ManifestReceiver : 꼨.ManifestStepService
    {
        public void Process(string message, MultiConexaoSybase connection, ProcessTypeActivation activationType)
        {
            this.RegisterActivation(message, connection, activationType);
        }
    }
}
