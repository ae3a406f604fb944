using Dominio.RotinasAutomaticas.Core.DomainModel.Enums;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Repositories;

/// <summary>
/// Repositório de InstanceRegistration no DynamoDB
/// </summary>
public interface IInstanceRegistrationRepository
{
    /// <summary>
    /// Obtém uma instância por InstanceId
    /// </summary>
    Task<InstanceRegistration?> ObterPorInstanceIdAsync(string instanceId);

    /// <summary>
    /// Obtém todas as instâncias com paginação
    /// </summary>
    Task<PagedResult<InstanceRegistration>> ObterTodosPaginadoAsync(int pageSize, string? token);

    /// <summary>
    /// Obtém instâncias por status
    /// </summary>
    Task<IEnumerable<InstanceRegistration>> ObterPorStatusAsync(EInstanceStatus status);

    /// <summary>
    /// Obtém instâncias por agendamento ID
    /// </summary>
    Task<IEnumerable<InstanceRegistration>> ObterPorAgendamentoIdAsync(Guid agendamentoId);

    /// <summary>
    /// Salva uma instância (cria ou atualiza)
    /// </summary>
    Task SaveAsync(InstanceRegistration registration);

    /// <summary>
    /// Deleta uma instância por InstanceId
    /// </summary>
    Task DeleteAsync(string instanceId);

    /// <summary>
    /// Registra que o Runner de uma instância perdeu a conexão com o servidor BrokerCore.
    /// </summary>
    Task RegistrarRunnerDesconectadoAsync(string instanceId, long epochMs);

    /// <summary>
    /// Registra que o Runner de uma instância voltou a se conectar após reconexão.
    /// Preserva a marca de desconexão para que o monitor de instâncias possa confirmar reinício efetivo.
    /// </summary>
    Task RegistrarRunnerConectadoAsync(string instanceId, long epochMs);
}
