/*
 * Record pairing an AgendamentoId with a ClusterId, empty by default, and a DataEnvio.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record EnviarAgendamento
{
    public Guid AgendamentoId { get; init; }
    public string ClusterId { get; init; } = "";
    public DateTime DataEnvio { get; init; }
}
