/*
 * Contract that watches a message channel with an observer under a cancellation token.
 */
using System.Threading;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IChannelObserver
    {
        void Observar(CanalMensagens canal, ObservadorMensagens observador, CancellationToken cancellationToken);
    }
}
