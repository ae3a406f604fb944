using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Text.RegularExpressions;
using Dominio.Observability.ApplicationCore.ApplicationServices;
using Dominio.Observability.ApplicationCore.DomainModel.Factories;
using Dominio.Observability.ApplicationCore.DomainModel.Repositories;
using Dominio.Observability.ApplicationCore.DomainModel.Services;
using Dominio.Observability.Infrastructure.Repositories;
using Ninject;
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using Serilog;
using Serilog.Sinks.OpenTelemetry;

namespace Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection
{
    /// <summary>
    /// Builds the telemetry pipeline once (traces, metrics and Serilog logs, each exported over OTLP
    /// with the given options, tagged with the environment) and binds the traces service, Serilog's
    /// ILogger, the Meter and the MeterProvider in a kernel.
    /// </summary>
    public class Container
    {
        public const string SourceName = "Dominio.Observability";

        public IKernel Kernel { get; }

        public Container(RegisterServicesOptions options)
        {
            var otlp = options.OtlpExporterOptions ?? new OtlpExporterOptions();
            var attributes = new Dictionary<string, object> { ["deployment.environment"] = options.Environment ?? string.Empty };
            var resource = ResourceBuilder.CreateDefault().AddAttributes(attributes);

            var traceExporter = new OtlpTraceExporter(ForSignal(otlp, "traces"));
            var tracerProvider = Sdk.CreateTracerProviderBuilder()
                .SetResourceBuilder(resource)
                .AddSource(SourceName)
                .AddProcessor(otlp.ExportProcessorType == ExportProcessorType.Simple
                    ? (BaseProcessor<Activity>)new SimpleActivityExportProcessor(traceExporter)
                    : new BatchActivityExportProcessor(traceExporter))
                .Build();

            var meterProvider = Sdk.CreateMeterProviderBuilder()
                .SetResourceBuilder(resource)
                .AddMeter(SourceName)
                .AddReader(new PeriodicExportingMetricReader(new OtlpMetricExporter(ForSignal(otlp, "metrics"))))
                .Build();

            var logger = new LoggerConfiguration()
                .Enrich.FromLogContext()
                .WriteTo.OpenTelemetry(sink =>
                {
                    sink.Endpoint = ForSignal(otlp, "logs").Endpoint.ToString();
                    sink.Protocol = otlp.Protocol == OtlpExportProtocol.Grpc ? OtlpProtocol.Grpc : OtlpProtocol.HttpProtobuf;
                    sink.Headers = (otlp.Headers ?? string.Empty)
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(header => header.Split(new[] { '=' }, 2))
                        .Where(pair => pair.Length == 2)
                        .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
                    sink.ResourceAttributes = attributes;
                })
                .CreateLogger();

            Kernel = new StandardKernel();
            Kernel.Bind<TracerProvider>().ToConstant(tracerProvider);
            Kernel.Bind<Tracer>().ToConstant(tracerProvider.GetTracer(SourceName));
            Kernel.Bind<MeterProvider>().ToConstant(meterProvider);
            Kernel.Bind<Meter>().ToConstant(new Meter(SourceName));
            Kernel.Bind<ILogger>().ToConstant(logger);
            Kernel.Bind<ITracesFactory>().To<TracesFactory>();
            Kernel.Bind<ITracesRepository>().To<TracesRepository>();
            Kernel.Bind<ITracesService>().To<TracesService>();
        }

        /// <summary>
        /// Over HTTP each signal has its own path: the endpoint, given as the collector's base
        /// address or as any one signal's address, is pointed at "/v1/&lt;signal&gt;".
        /// </summary>
        private static OtlpExporterOptions ForSignal(OtlpExporterOptions otlp, string signal)
        {
            if (otlp.Protocol != OtlpExportProtocol.HttpProtobuf)
            {
                return otlp;
            }

            var path = Regex.Replace(otlp.Endpoint.AbsolutePath, "/?(v1/(traces|metrics|logs)/?)?$", string.Empty);
            return new OtlpExporterOptions
            {
                Endpoint = new UriBuilder(otlp.Endpoint) { Path = $"{path}/v1/{signal}" }.Uri,
                Protocol = otlp.Protocol,
                Headers = otlp.Headers,
                TimeoutMilliseconds = otlp.TimeoutMilliseconds,
                HttpClientFactory = otlp.HttpClientFactory,
                ExportProcessorType = otlp.ExportProcessorType,
                BatchExportProcessorOptions = otlp.BatchExportProcessorOptions
            };
        }
    }
}
