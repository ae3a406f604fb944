using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Libera o lease da tabela <c>Agendamentos</c> quando a saga entra em estado terminal.
/// </summary>
public interface ILeaseAgendamentoReleaser
{
    /// <summary>
    /// Called when the saga reaches a terminal state; the reason is passed as motivo.
    /// </summary>
    Task LiberarAsync(AgendamentoState saga, string motivo);
}
