/*
 * Contract of hub calls for the agendamento lifecycle. Start, upload start and finish take message
 * records, processing takes the whole Agendamento, and confirmation needs only its id.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Hubs;

public interface IAgendamentosHub
{
    Task IniciarAgendamentoAsync(IniciarAgendamento value);
    Task IniciarUploadAgendamentoAsync(IniciarUploadAgendamento value);
    Task FinalizarAgendamentoAsync(FinalizarAgendamento value);
    Task ProcessarAgendamentoAsync(Agendamento agendamento);
    Task ConfirmarRecebimentoAgendamentoAsync(Guid agendamentoId);
}
