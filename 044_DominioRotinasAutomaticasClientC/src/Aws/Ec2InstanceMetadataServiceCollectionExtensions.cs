/*
 * Registers a Refit HTTP client for the metadata API, the service that makes its
 * token-then-property calls, and the host identifier provider built on that service. The service
 * and the provider are singletons, so the provider's cached identifier lasts as long as the
 * container.
 */
using Dominio.RotinasAutomaticas.Core.Common.Aws;
using Microsoft.Extensions.DependencyInjection;
using Refit;

namespace Dominio.RotinasAutomaticas.Client.Common.Aws;

public static class Ec2InstanceMetadataServiceCollectionExtensions
{
    public static IServiceCollection AddEc2InstanceMetadata(this IServiceCollection services)
    {
        services
            .AddRefitClient<IAwsInstanceMetadataApi>()
            .ConfigureHttpClient(client =>
            {
                // Link-local instance metadata address; only reachable from inside an EC2
                // instance. AWS_EC2_METADATA_SERVICE_ENDPOINT (the SDK's own setting) points it
                // elsewhere.
                client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("AWS_EC2_METADATA_SERVICE_ENDPOINT") ?? "http://169.254.169.254");
                client.Timeout = TimeSpan.FromSeconds(10);
            })
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler
            {
                UseProxy = false
            });

        services.AddSingleton<IAwsInstanceMetadataService, AwsInstanceMetadataService>();

        services.AddSingleton<IEC2InstanceIdProvider, EC2InstanceIdProvider>();

        return services;
    }
}
