/*
 * Record holding only an init-only AgendamentoId, which stays Guid.Empty if unset.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record ConfigurarAgendamento
{
    public Guid AgendamentoId { get; init; }
}
