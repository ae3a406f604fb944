/*
 * Asynchronous contract for a scheduling service: create, read, update and delete a schedule by
 * Guid, check availability, and list schedules by filter, page and ordering. Every call takes a
 * CancellationToken so a caller can abandon a pending request.
 */
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IApiConnector
    {
        Task<Agendamento> CriarAgendamento(Agendamento agendamento, CancellationToken cancellationToken);
        Task<Agendamento> ObterAgendamento(Guid identificador, CancellationToken cancellationToken);
        Task<bool> VerificarDisponibilidade(CancellationToken cancellationToken);
        Task<Agendamento> AtualizarAgendamento(Guid identificador, Agendamento agendamento, CancellationToken cancellationToken);
        Task<bool> ExcluirAgendamento(Guid identificador, CancellationToken cancellationToken);
        Task<AgendamentoPagedResult> ListarAgendamentos(string filtro, int pagina, string ordenacao, CancellationToken cancellationToken);
    }
}
