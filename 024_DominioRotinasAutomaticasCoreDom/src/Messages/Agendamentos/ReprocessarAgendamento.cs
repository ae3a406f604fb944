/*
 * Reprocessing request for an agendamento, which may also carry a lease id.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record ReprocessarAgendamento
{
    public Guid AgendamentoId { get; init; }
    public Guid? LeaseId { get; init; }
}
