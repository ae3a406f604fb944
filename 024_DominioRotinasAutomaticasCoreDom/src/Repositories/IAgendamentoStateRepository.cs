/*
 * Storage contract for saga state records keyed by correlation id. It covers token-based paging;
 * lookups by one or several states, by period or by success flag; active sagas; and save and
 * delete.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;
using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Repositories;

public interface IAgendamentoStateRepository
{
    Task<PagedResult<AgendamentoState>> ObterAgendamentoStatesPaginadoAsync(int pageSize, string? token);
    /// <summary>
    /// The nullable return allows for a correlation id with no stored state.
    /// </summary>
    Task<AgendamentoState?> ObterAgendamentoStatePorCorrelationIdAsync(Guid correlationId);
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorEstadoAsync(string estado);
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorEstadosAsync(IEnumerable<string> estados);
    Task<IEnumerable<AgendamentoState>> ObterSagasAtivasAsync();
    /// <summary>
    /// dataInicio is required and dataFim may be null.
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorPeriodoAsync(DateTime dataInicio, DateTime? dataFim);
    /// <summary>
    /// The flag is nullable, so null can be passed as well as true or false.
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorSucessoAsync(bool? sucesso);
    Task SaveAsync(AgendamentoState state);
    Task DeleteAsync(Guid correlationId);
}
