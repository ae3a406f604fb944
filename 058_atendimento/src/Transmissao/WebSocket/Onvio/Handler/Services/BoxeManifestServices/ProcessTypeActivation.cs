/*
 * Activation kinds, Boxe at 1 and Manifesto at 2; 0 names neither.
 */
namespace atendimento.Transmissao.WebSocket.Onvio.Handler.Services.BoxeManifestServices
{
    public enum ProcessTypeActivation
    {
        Boxe = 1,
        Manifesto = 2
    }
}
