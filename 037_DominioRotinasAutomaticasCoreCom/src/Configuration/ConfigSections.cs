/*
 * Holds configuration key strings: top-level appsettings section names, plus nested OpenTelemetry
 * paths built from the section constant, beside the standard OTLP exporter environment variable
 * names.
 */
namespace Dominio.RotinasAutomaticas.Core.Common.Configuration;

/// <summary>
/// Global appsettings section names.
/// </summary>
public static class ConfigSections
{
    public const string OpenTelemetry = "OpenTelemetry";
    public const string Proxy = "Proxy";
    public const string SecretsManager = "SecretsManager";
    public const string Kms = "Kms";

    public static class OpenTelemetryKeys
    {
        /// <summary>
        /// Interpolating the section constant keeps these paths in step with it; ServiceName
        /// becomes "OpenTelemetry:ServiceName", the colon form IConfiguration uses for nesting.
        /// </summary>
        public const string ServiceName = $"{OpenTelemetry}:ServiceName";
        public const string ServiceVersion = $"{OpenTelemetry}:ServiceVersion";
        public const string Environment = $"{OpenTelemetry}:Environment";
        public const string OtlpLogsEndpoint = $"{OpenTelemetry}:Otlp:LogsEndpoint";
        public const string OtlpTracesEndpoint = $"{OpenTelemetry}:Otlp:TracesEndpoint";
        public const string OtlpMetricsEndpoint = $"{OpenTelemetry}:Otlp:MetricsEndpoint";
        public const string OtlpHeaders = $"{OpenTelemetry}:Otlp:Headers";

        /// <summary>
        /// Standard OTLP exporter environment variable names for the same endpoints and headers.
        /// </summary>
        public const string EnvLogsEndpoint = "OTEL_EXPORTER_OTLP_LOGS_ENDPOINT";
        public const string EnvTracesEndpoint = "OTEL_EXPORTER_OTLP_TRACES_ENDPOINT";
        public const string EnvMetricsEndpoint = "OTEL_EXPORTER_OTLP_METRICS_ENDPOINT";
        public const string EnvHeaders = "OTEL_EXPORTER_OTLP_HEADERS";
    }
}
