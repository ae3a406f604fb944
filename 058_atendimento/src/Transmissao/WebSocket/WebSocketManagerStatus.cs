/*
 * Manager states with None at 0, the default of an unset value.
 */
namespace atendimento.Transmissao.WebSocket
{
    public enum WebSocketManagerStatus
    {
        None,
        Running,
        Stopped,
        Restarting
    }
}
