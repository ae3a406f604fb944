using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;
using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Repositories;

/// <summary>
/// Repositório de ExecucaoState no DynamoDB
/// </summary>
public interface IExecucaoStateRepository
{
    /// <summary>
    /// Obtém todas as execuções da saga com paginação
    /// </summary>
    Task<PagedResult<ExecucaoState>> ObterExecucaoStatesPaginadoAsync(int pageSize, string? token);

    /// <summary>
    /// Obtém uma execução da saga por CorrelationId
    /// </summary>
    Task<ExecucaoState?> ObterExecucaoStatePorCorrelationIdAsync(Guid correlationId);

    /// <summary>
    /// Obtém execuções da saga por estado
    /// </summary>
    Task<IEnumerable<ExecucaoState>> ObterExecucaoStatesPorEstadoAsync(string estado);

    /// <summary>
    /// Obtém execuções da saga por período
    /// </summary>
    Task<IEnumerable<ExecucaoState>> ObterExecucaoStatesPorPeriodoAsync(DateTime dataInicio, DateTime? dataFim);

    /// <summary>
    /// Obtém execuções da saga por sucesso/falha
    /// </summary>
    Task<IEnumerable<ExecucaoState>> ObterExecucaoStatesPorSucessoAsync(bool? sucesso);

    /// <summary>
    /// Salva uma execução da saga
    /// </summary>
    Task SaveAsync(ExecucaoState state);

    /// <summary>
    /// Deleta uma execução da saga por CorrelationId
    /// </summary>
    Task DeleteAsync(Guid correlationId);
}
