/*
 * Record with one AgendamentoId, so instances with equal ids compare equal.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record ConfirmarRecebimentoAgendamento
{
    public Guid AgendamentoId { get; init; }
}
