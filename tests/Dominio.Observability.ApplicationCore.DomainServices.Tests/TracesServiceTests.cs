using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics.Metrics;
using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Extensions;
using Dominio.Observability.ApplicationCore.DomainModel.Services;
using Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using OtlpCollector;
using Xunit;

namespace Dominio.Observability.ApplicationCore.DomainServices.Tests
{
    public class TracesServiceTests
    {
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static bool Contains(byte[] body, byte[] part)
        {
            for (var i = 0; i + part.Length <= body.Length; i++)
                if (body.Skip(i).Take(part.Length).SequenceEqual(part)) return true;
            return false;
        }

        [Fact]
        public async Task CreateSpanAsync_ReplaysTheOutsideSpanAndExportsItOverOtlp()
        {
            var port = FreePort();
            using (var collector = new Collector(port))
            {
                var container = new Container(new RegisterServicesOptions
                {
                    OtlpExporterOptions = new OtlpExporterOptions
                    {
                        Endpoint = new Uri($"http://127.0.0.1:{port}"),
                        Protocol = OtlpExportProtocol.HttpProtobuf,
                        Headers = "dd-api-key=test-key",
                        ExportProcessorType = OpenTelemetry.ExportProcessorType.Simple
                    },
                    Environment = "test"
                });
                var parent = "00-0af7651916cd43dd8448eb211c80319c-b7ad6b7169203331-01".ToTraceParentInfo();

                var response = await container.Kernel.GetService<ITracesService>().CreateSpanAsync(new CreateSpanCommand
                {
                    Name = SpanNameUtils.FormatSpanName("avisos", "receber"),
                    TraceId = parent.TraceId,
                    ParentId = parent.SpanId,
                    StartTime = "2024-05-01T10:00:00Z",
                    EndTime = "2024-05-01T10:00:02Z",
                    StatusCode = "Error",
                    StatusMessage = "falhou",
                    Metadata = "{\"conta\":\"123\"}"
                });

                Assert.Equal(parent.TraceId, response.Span.Context.TraceId.ToHexString());
                Assert.Equal(parent.SpanId, response.Span.ParentSpanId.ToHexString());
                var traceIdBytes = Enumerable.Range(0, 16).Select(i => Convert.ToByte(parent.TraceId.Substring(i * 2, 2), 16)).ToArray();
                var export = collector.WaitFor(r => Contains(r.Body, traceIdBytes), TimeSpan.FromSeconds(20));
                Assert.NotNull(export);
                Assert.Equal("/v1/traces", export.Path);
                Assert.Equal("test-key", export.Headers["dd-api-key"]);
                foreach (var text in new[] { "AVISOS_RECEBER", "conta", "123", "fintech.event.timestamp", "falhou" })
                    Assert.True(Contains(export.Body, Encoding.UTF8.GetBytes(text)), text);

                // 043 counts each replayed span on the Meter and flushes the MeterProvider.
                container.Kernel.GetService<Meter>().CreateCounter<long>("avisos.recebidos").Add(1);
                container.Kernel.GetService<MeterProvider>().ForceFlush();
                Assert.NotNull(collector.WaitFor(r => r.Path == "/v1/metrics" && Contains(r.Body, Encoding.UTF8.GetBytes("avisos.recebidos")), TimeSpan.FromSeconds(20)));
            }
        }

        [Fact]
        public async Task CreateSpanAsync_WithParentIdButNoTraceId_RecordsTheSpanUnderTheGivenParent()
        {
            var container = new Container(new RegisterServicesOptions
            {
                OtlpExporterOptions = new OtlpExporterOptions
                {
                    Endpoint = new Uri($"http://127.0.0.1:{FreePort()}"),
                    Protocol = OtlpExportProtocol.HttpProtobuf,
                    ExportProcessorType = OpenTelemetry.ExportProcessorType.Simple
                },
                Environment = "test"
            });

            var response = await container.Kernel.GetService<ITracesService>().CreateSpanAsync(new CreateSpanCommand
            {
                Name = SpanNameUtils.FormatSpanName("avisos", "tratar"),
                ParentId = "b7ad6b7169203331",
                StartTime = "2024-05-01T10:00:00Z",
                EndTime = "2024-05-01T10:00:02Z",
                StatusCode = "Ok"
            });

            Assert.NotNull(response.Span);
            Assert.NotEqual(new string('0', 32), response.Span.Context.TraceId.ToHexString());
            Assert.Equal("b7ad6b7169203331", response.Span.ParentSpanId.ToHexString());
        }
    }
}
