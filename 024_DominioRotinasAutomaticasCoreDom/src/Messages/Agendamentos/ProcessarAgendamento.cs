/*
 * Processing message that carries the id and the full Agendamento, initialized to an empty
 * instance, plus an optional execution time and lease id.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public class ProcessarAgendamento
{
    public Guid AgendamentoId { get; init; }
    public Agendamento Agendamento { get; set; } = new();

    public DateTime? HorarioExecucaoUtc { get; init; }

    public Guid? LeaseId { get; init; }
}
