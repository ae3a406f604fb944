/*
 * Async contract for a REST client over Agendamento objects: create, and get, update or delete by
 * Guid; paged listing with a filter and an ordering string; and a ping. Every call takes a
 * CancellationToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;

namespace atendimento.Agente
{
    public interface IAgenteRestClient
    {
        Task<Agendamento> CreateAsync(Agendamento agendamento, CancellationToken cancellationToken);
        Task<Agendamento> GetAsync(Guid id, CancellationToken cancellationToken);
        Task<bool> PingAsync(CancellationToken cancellationToken);
        Task<Agendamento> UpdateAsync(Guid id, Agendamento agendamento, CancellationToken cancellationToken);
        Task<bool> DeleteAsync(Guid id, CancellationToken cancellationToken);
        Task<AgendamentoPagedResult> ListAsync(string filtro, int pagina, string ordenacao, CancellationToken cancellationToken);
    }
}
