namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>Lease de liderança no DynamoDB (apenas <c>AgendamentoService</c> em produção).</summary>
public interface ILeaderElection
{
    /// <summary>
    /// Reflects the last outcome of the leader lease; callers should check it right before
    /// leader-only work.
    /// </summary>
    bool IsLeader { get; }
}
