using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Datadog.Client.Core;
using Datadog.Client.Exceptions;
using Datadog.Client.Model;
using Newtonsoft.Json.Linq;
using Xunit;

// An HttpListener on 127.0.0.1 plays Datadog; DATADOG_API_URL and DATADOG_LOGS_URL point the client at it.
public class DatadogClientTests : IDisposable
{
    private readonly HttpListener _servidor = new HttpListener();
    private readonly ConcurrentQueue<(string Caminho, string Chave, string Corpo)> _pedidos = new ConcurrentQueue<(string, string, string)>();
    private int _status = 202;

    public DatadogClientTests()
    {
        var porta = new TcpListener(IPAddress.Loopback, 0);
        porta.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port;
        porta.Stop();
        _servidor.Prefixes.Add(url + "/");
        _servidor.Start();
        Environment.SetEnvironmentVariable("DATADOG_API_URL", url);
        Environment.SetEnvironmentVariable("DATADOG_LOGS_URL", url);
        Task.Run(() =>
        {
            while (_servidor.IsListening)
            {
                HttpListenerContext c;
                try { c = _servidor.GetContext(); } catch { return; }
                _pedidos.Enqueue((c.Request.RawUrl, c.Request.Headers["DD-API-KEY"], new StreamReader(c.Request.InputStream).ReadToEnd()));
                c.Response.StatusCode = _status;
                c.Response.Close();
            }
        });
    }

    public void Dispose() => _servidor.Close();

    private static DatadogMetric Metrica(int i) => new DatadogMetric { Metric = "m" + i, Type = MetricType.Count, Points = new List<DatadogMetricPoint>() };

    [Fact]
    public void TimerComCulturaDeVirgulaEnviaPontoDecimal()
    {
        var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
        try
        {
            var timer = new DatadogTimerMetric { Metric = "t", CustomPoints = new List<Tuple<long, double>> { Tuple.Create(1700000000L, 1.5) } };
            Assert.Equal("1.5", (string)JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(timer))["points"][0][1]);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = cultura;
        }
    }

    [Fact]
    public void LoteEnviaTudoNoDispose()
    {
        var lote = new DatadogBatchClient(new DatadogClient("chave", "app", "dev", "ativo", false));
        lote.TrackLog(new DatadogLog { Message = "certificado importado", Service = "agente" });
        lote.TrackMetric(Metrica(1));
        lote.TrackEvent(new DatadogEvent { Title = "Falha", AlertType = DatadogAlertType.error });
        lote.TrackTimerMetric(new DatadogTimerMetric { Metric = "t", CustomPoints = new List<Tuple<long, double>> { Tuple.Create(1700000000L, 2.0) } });
        Assert.Empty(_pedidos);
        lote.Dispose();

        var pedidos = _pedidos.ToList();
        Assert.Equal(new[] { "/api/v1/series?api_key=chave", "/api/v2/series", "/api/v2/logs", "/api/v1/events" }, pedidos.Select(p => p.Caminho));
        Assert.All(pedidos, p => Assert.Equal("chave", p.Chave));
        var log = JArray.Parse(pedidos[2].Corpo)[0];
        Assert.Equal("certificado importado", (string)log["message"]);
        Assert.Equal("env:dev,tr_application-asset-insight-id:ativo,", (string)log["ddtags"]);
        Assert.Equal("error", (string)JObject.Parse(pedidos[3].Corpo)["alert_type"]);
    }

    [Fact]
    public async Task PaginasDeMetricasELogs()
    {
        var cliente = new DatadogClient("chave", "app", "dev", false);
        await cliente.TrackMetrics(Enumerable.Range(0, 250).Select(Metrica).ToList());
        await cliente.TrackLog(Enumerable.Range(0, 901).Select(i => new DatadogLog { Message = "l" + i }).ToList());
        Assert.Equal(new[] { 100, 100, 50, 900, 1 },
            _pedidos.Select(p => p.Corpo.StartsWith("[") ? JArray.Parse(p.Corpo).Count : ((JArray)JObject.Parse(p.Corpo)["series"]).Count));
    }

    [Fact]
    public async Task Erros()
    {
        Assert.Throws<DatadogHttpClientException>(() => new DatadogClient(null, "app", "dev"));
        _status = 403;
        await new DatadogClient("chave", "app", "dev").TrackEvent(new DatadogEvent { Title = "x" });
        await Assert.ThrowsAsync<HttpRequestException>(() => new DatadogClient("chave", "app", "dev", false).TrackEvent(new DatadogEvent { Title = "x" }));
    }
}
