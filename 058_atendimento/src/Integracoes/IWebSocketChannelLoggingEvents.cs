/*
 * Contract that records an event code together with a count.
 */
namespace atendimento.Integracoes
{
    #region NameSpaces

    

    #endregion

    public interface IWebSocketChannelLoggingEvents
    {
        void Registrar(int codigoEvento, int quantidade);
    }
}
