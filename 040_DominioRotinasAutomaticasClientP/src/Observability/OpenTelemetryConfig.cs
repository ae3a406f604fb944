/*
 * Registers the shared Rotinas observability setup for this component. It supplies the service
 * name, fallbacks for version and environment, host attributes built from the given host name, and
 * this assembly's activity source as an extra trace source.
 */
using Dominio.RotinasAutomaticas.Core.Common.Observability;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Dominio.RotinasAutomaticas.Client.PbInterop.Observability
{
    internal static class OpenTelemetryConfig
    {
        public static void Configurar(
            IServiceCollection services,
            IConfiguration configuration,
            string hostName)
        {
            // Falls back to "1.0.0" when the assembly carries no version.
            var assemblyVersion = typeof(OpenTelemetryConfig).Assembly
                .GetName()
                .Version?.ToString() ?? "1.0.0";
            // An unset DOTNET_ENVIRONMENT variable is reported as "prod".
            var environment = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT") ?? "prod";

            services.AddRotinasObservability(configuration, new RotinasObservabilityOptions
            {
                DefaultServiceName = "dominio-rotinas-automaticas-pbinterop",
                ServiceVersionFallback = assemblyVersion,
                EnvironmentFallback = environment,
                HostResourceAttributes =
                [
                    new KeyValuePair<string, object>("host.id", hostName),
                    new KeyValuePair<string, object>("host.name", hostName),
                    new KeyValuePair<string, object>("datadog.host.name", hostName)
                ],
                AdditionalTraceSources = [PbInteropTelemetry.ActivitySourceName],
                WriteConsoleDiagnostics = false
            });
        }
    }
}
