/*
 * Returns an identifier fixed at construction and does no lookup. The constructor throws on a
 * null, empty or whitespace id.
 */
namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public sealed class PreResolvedEC2InstanceIdProvider : IEC2InstanceIdProvider
{
    private readonly string _instanceId;
    
    public PreResolvedEC2InstanceIdProvider(string instanceId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(instanceId);
        _instanceId = instanceId;
    }

    public Task<string> GetInstanceIdAsync() => Task.FromResult(_instanceId);
}
