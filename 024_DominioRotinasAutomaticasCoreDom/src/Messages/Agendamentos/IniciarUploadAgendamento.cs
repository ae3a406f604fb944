/*
 * Message that names only the agendamento whose upload is to begin.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record IniciarUploadAgendamento
{
    public Guid AgendamentoId { get; init; }
}
