/*
 * Message that names only the agendamento that needs an instance provisioned.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record ProvisionarInstanciaAgendamento
{
    public Guid AgendamentoId { get; init; }
}
