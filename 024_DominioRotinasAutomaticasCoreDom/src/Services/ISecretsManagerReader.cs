/*
 * Reads a secret's string by id, optionally narrowed to one JSON key; result may be null.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

public interface ISecretsManagerReader
{
    Task<string?> ObterSecretStringAsync(
        string secretId,
        string? jsonKey = null,
        CancellationToken cancellationToken = default);
}
