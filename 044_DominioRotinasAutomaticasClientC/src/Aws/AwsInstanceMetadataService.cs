/*
 * Reads one instance-metadata property in two requests: first a session token, then the property
 * itself sent with that token. A non-success status, or an empty token, is logged at debug level
 * and yields null. Exceptions thrown by the API calls themselves, such as timeouts, are not caught
 * here and reach the caller.
 */
using Dominio.RotinasAutomaticas.Core.Common.Aws;
using Microsoft.Extensions.Logging;
using Refit;

namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public class AwsInstanceMetadataService(IAwsInstanceMetadataApi api, ILogger<AwsInstanceMetadataService> logger) : IAwsInstanceMetadataService
{
    public async Task<string?> TryGetMetadataAsync(string property, CancellationToken cancellationToken = default)
    {
        var tokenResponse = await api.GetImdsV2TokenAsync("60", cancellationToken);
        if (!tokenResponse.IsSuccessStatusCode || string.IsNullOrWhiteSpace(tokenResponse.Content))
        {
            logger.LogDebug("Failed to retrieve IMDSv2 token. StatusCode: {StatusCode}", tokenResponse.StatusCode);
            return null;
        }

        var metadataResponse = await api.GetMetadataAsync(property, tokenResponse.Content, cancellationToken);
        if (!metadataResponse.IsSuccessStatusCode)
        {
            logger.LogDebug("Failed to retrieve metadata '{Property}'. StatusCode: {StatusCode}", property, metadataResponse.StatusCode);
            return null;
        }

        return metadataResponse.Content;
    }
}
