using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Solicitação de execução única (fora do cron), com um <see cref="Execucao"/> vinculado por
/// <see cref="Execucao.ProvisioningRequestId"/> até a conclusão da saga.
/// </summary>
public interface IExecucaoSobDemandaService
{
    /// <summary>
    /// Starts a one-off run outside the cron schedule for the given agendamento; the linked
    /// Execucao stays tied by ProvisioningRequestId until the saga finishes.
    /// </summary>
    Task<ExecucaoSobDemandaResultado> SolicitarAsync(Guid agendamentoId, CancellationToken ct = default);
}
