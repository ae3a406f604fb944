using Dominio.RotinasAutomaticas.Core.DomainModel.Observability;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenTelemetry.Exporter;
using OpenTelemetry.Logs;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using Keys = Dominio.RotinasAutomaticas.Core.Common.Configuration.ConfigSections.OpenTelemetryKeys;

namespace Dominio.RotinasAutomaticas.Core.Common.Observability;

/// <summary>
/// What a process gives <see cref="ObservabilityServiceCollectionExtensions.AddRotinasObservability"/>:
/// the values used when the OpenTelemetry section leaves them out, and what it adds of its own.
/// </summary>
public sealed class RotinasObservabilityOptions
{
    public string DefaultServiceName { get; set; } = string.Empty;
    public string ServiceVersionFallback { get; set; } = "1.0.0";
    public string EnvironmentFallback { get; set; } = "prod";
    public IReadOnlyList<KeyValuePair<string, object>> HostResourceAttributes { get; set; } = [];
    public IReadOnlyList<string> AdditionalTraceSources { get; set; } = [];
    public bool WriteConsoleDiagnostics { get; set; }
}

public static class ObservabilityServiceCollectionExtensions
{
    /// <summary>
    /// Traces, metrics and logs through OpenTelemetry, each sent by OTLP (HTTP/protobuf) to the
    /// endpoint of its own key (or its standard environment variable), with the headers of
    /// OpenTelemetry:Otlp:Headers (e.g. dd-api-key=...). A signal without an endpoint is not exported.
    /// </summary>
    public static IServiceCollection AddRotinasObservability(
        this IServiceCollection services,
        IConfiguration configuration,
        RotinasObservabilityOptions options)
    {
        string Valor(string key, string? envVar = null)
        {
            var valor = configuration[key];
            if (string.IsNullOrWhiteSpace(valor) && envVar is not null)
                valor = Environment.GetEnvironmentVariable(envVar);
            return string.IsNullOrWhiteSpace(valor) ? null! : valor;
        }

        var serviceName = Valor(Keys.ServiceName) ?? options.DefaultServiceName;
        var serviceVersion = Valor(Keys.ServiceVersion) ?? options.ServiceVersionFallback;
        var environment = Valor(Keys.Environment) ?? options.EnvironmentFallback;
        var headers = Valor(Keys.OtlpHeaders, Keys.EnvHeaders);
        var tracesEndpoint = Valor(Keys.OtlpTracesEndpoint, Keys.EnvTracesEndpoint);
        var metricsEndpoint = Valor(Keys.OtlpMetricsEndpoint, Keys.EnvMetricsEndpoint);
        var logsEndpoint = Valor(Keys.OtlpLogsEndpoint, Keys.EnvLogsEndpoint);
        string[] sources = [Telemetry.ActivitySourceName, .. options.AdditionalTraceSources];

        if (options.WriteConsoleDiagnostics)
        {
            Console.WriteLine(
                $"[Observability] service={serviceName} version={serviceVersion} env={environment} " +
                $"traces={tracesEndpoint ?? "-"} metrics={metricsEndpoint ?? "-"} logs={logsEndpoint ?? "-"}");
        }

        void Exportar(OtlpExporterOptions otlp, string endpoint)
        {
            otlp.Endpoint = new Uri(endpoint);
            otlp.Protocol = OtlpExportProtocol.HttpProtobuf;
            if (headers is not null) otlp.Headers = headers;
        }

        services.AddOpenTelemetry()
            .ConfigureResource(resource => resource
                .AddService(serviceName, serviceVersion: serviceVersion)
                .AddAttributes([new("deployment.environment", environment), .. options.HostResourceAttributes]))
            .WithTracing(tracing =>
            {
                tracing.AddSource(sources);
                if (tracesEndpoint is not null) tracing.AddOtlpExporter(o => Exportar(o, tracesEndpoint));
            })
            .WithMetrics(metrics =>
            {
                metrics.AddMeter(sources);
                if (metricsEndpoint is not null) metrics.AddOtlpExporter(o => Exportar(o, metricsEndpoint));
            })
            .WithLogging(logging =>
            {
                if (logsEndpoint is not null) logging.AddOtlpExporter(o => Exportar(o, logsEndpoint));
            });

        return services;
    }
}
