/*
 * Contract that yields a string identifying the host this process runs on.
 */
namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public interface IEC2InstanceIdProvider
{
    Task<string> GetInstanceIdAsync();
}
