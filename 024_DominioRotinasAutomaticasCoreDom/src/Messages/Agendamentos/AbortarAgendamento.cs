/*
 * Immutable message record whose only data is an AgendamentoId Guid.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record AbortarAgendamento
{
    public Guid AgendamentoId { get; init; }
}
