/*
 * Notification states numbered 1 to 4, so 0 names no member.
 */
namespace atendimento.Transmissao.WebSocket.SGD
{
    public enum SGDNotificacoesStatus
    {
        NOTIFICADO = 1,
        NAO_LIDA = 2,
        LIDA = 3,
        REMOVIDA = 4
    }
}
