/*
 * Storage contract for agendamentos: create, read, update and delete; lookups for execution; and
 * lease operations. Acquiring a lease returns a lease id or null, while renewing and releasing
 * report the outcome as a bool.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Repositories;

public interface IAgendamentosRepository
{
    Task<PagedResult<Agendamento>> ObterAgendamentosPaginadoAsync(int pageSize, string? token);
    Task<Agendamento?> ObterAgendamentoPorIdAsync(Guid id);
    Task<Agendamento> CriarAgendamentoAsync(Agendamento agendamento);
    Task<Agendamento> AtualizarAgendamentoAsync(Agendamento agendamento);
    Task DeletarAgendamentoPorIdAsync(Guid id);
    Task<IEnumerable<Agendamento>> ObterAgendamentosParaExecucaoAsync(DateTime data);
    /// <summary>
    /// The Guid returned here is the leaseId that RenovarLeaseAsync and LiberarLeaseAsync take.
    /// LiberarLeasePorDonoAsync releases by an owner string instead.
    /// </summary>
    Task<Guid?> AdquirirLeaseAsync(Guid agendamentoId, TimeSpan duracao);
    Task<bool> RenovarLeaseAsync(Guid agendamentoId, Guid leaseId, TimeSpan duracao);
    Task<bool> LiberarLeaseAsync(Guid agendamentoId, Guid leaseId);
    Task<bool> LiberarLeasePorDonoAsync(Guid agendamentoId, string ownerId);
    Task<IEnumerable<Agendamento>> ObterAgendamentosSemLeaseAtivoAsync();
    /// <summary>
    /// Takes a local reference time and a window length, and returns AgendamentoElegivel items
    /// rather than plain Agendamento records.
    /// </summary>
    Task<IEnumerable<AgendamentoElegivel>> ObterAgendamentosSemLeaseAtivoParaExecucaoAsync(
        DateTime referenciaLocal,
        TimeSpan janela);
}
