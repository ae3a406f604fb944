/*
 * Three timing outcomes, ContinueWaiting at 0 through CanProcess at 2.
 */
namespace atendimento.Transmissao.WebSocket.Onvio.Handler.Services.IcebergServices.ContaFinanceiraIcebergServices
{
    public enum ProcessingTimeResult
    {
        ContinueWaiting,
        ShouldWait,
        CanProcess
    }
}
