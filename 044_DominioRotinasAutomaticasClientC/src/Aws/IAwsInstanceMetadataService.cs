/*
 * Contract for reading one EC2 instance-metadata property as text, or null.
 */
namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public interface IAwsInstanceMetadataService
{
    Task<string?> TryGetMetadataAsync(string property, CancellationToken cancellationToken = default);
}
