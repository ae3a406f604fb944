using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;
using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Serviço para gerenciamento de AgendamentoState (Sagas)
/// </summary>
public interface IAgendamentoStateService
{
    /// <summary>
    /// Obtém todas as sagas com paginação
    /// </summary>
    Task<PagedResult<AgendamentoState>> ObterAgendamentoStatesPaginadoAsync(int pageSize, string? token);

    /// <summary>
    /// Obtém uma saga por CorrelationId
    /// </summary>
    Task<AgendamentoState?> ObterAgendamentoStatePorCorrelationIdAsync(Guid correlationId);

    /// <summary>
    /// Obtém sagas por estado
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorEstadoAsync(string estado);

    /// <summary>
    /// Obtém sagas em qualquer um dos estados informados (ex.: estados não terminais para reconciliação).
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorEstadosAsync(IEnumerable<string> estados);

    /// <summary>
    /// Obtém todas as sagas em estados ativos (não terminais).
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterSagasAtivasAsync();

    /// <summary>
    /// Obtém sagas dentro de um período
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorPeriodoAsync(DateTime dataInicio, DateTime? dataFim);

    /// <summary>
    /// Obtém sagas por sucesso/falha
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentoStatesPorSucessoAsync(bool? sucesso);

    /// <summary>
    /// Obtém sagas que falharam (Sucesso = false)
    /// </summary>
    Task<IEnumerable<AgendamentoState>> ObterAgendamentosComFalhaAsync();

    /// <summary>
    /// Salva ou atualiza uma saga
    /// </summary>
    Task SalvarAgendamentoStateAsync(AgendamentoState state);

    /// <summary>
    /// Deleta uma saga por CorrelationId
    /// </summary>
    Task DeletarAgendamentoStatePorCorrelationIdAsync(Guid correlationId);
}
