using OpenTelemetry.Exporter;

namespace Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection
{
    /// <summary>
    /// Where the telemetry goes (one OTLP endpoint, protocol, headers and HTTP client for traces,
    /// metrics and logs) and the environment name that tags it.
    /// </summary>
    public class RegisterServicesOptions
    {
        public OtlpExporterOptions OtlpExporterOptions { get; set; }
        public string Environment { get; set; }
    }
}
