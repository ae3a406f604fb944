/*
 * Contract that sends agent information using orchestrator options, cancellable through a
 * CancellationToken.
 */
using System.Threading;

namespace atendimento.Agente
{
    public interface IInformacaoOrquestradorService
    {
        void Enviar(InformacaoAgente informacao, OrquestradorOptions opcoes, CancellationToken cancellationToken);
    }
}
