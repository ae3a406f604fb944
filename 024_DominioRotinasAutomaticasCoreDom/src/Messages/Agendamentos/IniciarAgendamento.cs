/*
 * Record pairing an AgendamentoId with a DataInicio timestamp.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record IniciarAgendamento
{
    public Guid AgendamentoId { get; init; }
    public DateTime DataInicio { get; init; }
}
