/*
 * Abstracts storage of a named leader lease: an owner tries to acquire or renew it for a duration,
 * then releases it by name and owner.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>Persistência do lease de líder (implementação DynamoDB).</summary>
public interface ILeaderLeaseStore
{
    Task<bool> TryAcquireOrRenewAsync(
        string leaseName,
        string owner,
        TimeSpan duration,
        CancellationToken cancellationToken);

    Task ReleaseAsync(
        string leaseName,
        string owner,
        CancellationToken cancellationToken);
}
