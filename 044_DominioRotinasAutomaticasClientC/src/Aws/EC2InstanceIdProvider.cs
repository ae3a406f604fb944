/*
 * Resolves a host identifier in a fixed order: the OTEL_HOST_NAME environment variable, then the
 * EC2 instance id from instance metadata, then the machine name. The first value found is cached
 * on the instance, and later calls return it without any lookup.
 */
using Microsoft.Extensions.Logging;

namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public class EC2InstanceIdProvider(
    ILogger<EC2InstanceIdProvider> logger,
    IAwsInstanceMetadataService awsInstanceMetadataService) : IEC2InstanceIdProvider
{
    /// <summary>
    /// Once this is non-empty it is returned as is, even when it holds the machine-name fallback,
    /// so metadata is never retried.
    /// </summary>
    private string? _cachedInstanceId;

    internal const string HostNameOverrideEnvVar = "OTEL_HOST_NAME";

    public async Task<string> GetInstanceIdAsync()
    {
        if (!string.IsNullOrEmpty(_cachedInstanceId))
        {
            return _cachedInstanceId;
        }

        var envOverride = Environment.GetEnvironmentVariable(HostNameOverrideEnvVar);
        if (!string.IsNullOrWhiteSpace(envOverride))
        {
            _cachedInstanceId = envOverride;
            logger.LogInformation("Host identifier obtained from {EnvVar}: {InstanceId}", HostNameOverrideEnvVar, _cachedInstanceId);
            return _cachedInstanceId;
        }

        // TryGetMetadataAsync returns null for bad status codes but lets transport errors
        // propagate. This catch turns those errors into the machine-name fallback instead of
        // failing the call.
        try
        {
            var metadataId = await awsInstanceMetadataService.TryGetMetadataAsync("instance-id");
            if (!string.IsNullOrEmpty(metadataId))
            {
                _cachedInstanceId = metadataId;
                logger.LogInformation("EC2 Instance ID obtained from metadata: {InstanceId}", _cachedInstanceId);
                return _cachedInstanceId;
            }
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Failed to retrieve EC2 instance ID from metadata. Falling back to machine name.");
        }

        _cachedInstanceId = Environment.MachineName;
        logger.LogInformation("Using machine name as host identifier: {MachineName}", _cachedInstanceId);
        return _cachedInstanceId;
    }
}
