using System;
using System.Threading;
using System.Threading.Tasks;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;

namespace Servicos.Clients.Progresso
{
    /// <summary>The orchestrator's schedules as the service uses them (OrchestratorProgressClientWin). Written from its implementer.</summary>
    public interface IOrchestratorProgressClient
    {
        Task<Agendamento> CriarAgendamentoAsync(Agendamento agendamento, CancellationToken cancellationToken);

        Task<Agendamento> ObterAgendamentoAsync(Guid idAgendamento, CancellationToken cancellationToken);

        Task<bool> VerificarDisponibilidadeAsync(CancellationToken cancellationToken);

        Task<Agendamento> AtualizarAgendamentoAsync(Guid idAgendamento, Agendamento agendamento, CancellationToken cancellationToken);

        Task<bool> ExcluirAgendamentoAsync(Guid idAgendamento, CancellationToken cancellationToken);

        Task<AgendamentoPagedResult> ListarAgendamentosAsync(string status, int tamanhoPagina, string tokenContinuacao, CancellationToken cancellationToken);
    }
}
