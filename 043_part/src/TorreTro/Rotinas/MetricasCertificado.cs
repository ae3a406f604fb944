/*
 * Parses an import message as JSON and, when two top-level fields hold their expected values and
 * the payload carries a non-empty guid, adds one to a long counter tagged with the company login,
 * the login and the guid. The counter and its OpenTelemetry meter provider are built lazily under
 * a lock on the first registration that uses the shared counter. They export delta metrics over
 * OTLP HTTP/protobuf, with an API-key header and an HttpClient that follows the configured proxy
 * settings. EnviarMetricas force-flushes that provider so the counts gathered so far are sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using 꽀;
using gv = a.gv;

namespace TorreTro.Rotinas
{
    public static class MetricasCertificado
    {
        private const string TelaCertificadoDigital = "uo_cad_certificado_digital";
        private const string AcaoImportarCertificado = "importar_certificado_onvio";

        /// <summary>
        /// Returns null instead of throwing for every rejection: JSON that does not parse, either
        /// top-level field differing from its expected value, or a missing payload or empty guid.
        /// An empty login or company login is not a rejection. Each is replaced by the same default
        /// text, so a message carrying only a guid still yields a full tuple.
        /// </summary>
        public static (string CompanyLogin, string Login, string Guid)? ObterDetalhesImportacao(string mensagem)
        {
            try
            {
                JObject _message = JObject.Parse(mensagem);

                // Both fields must match. If either differs, the message is not treated as an
                // import event and nothing is counted.
                if (_message.Value<string>(gv.꼰꽭()) != gv.꼰꽱() ||
                    _message.Value<string>(gv.꼰꾖()) != gv.꼰꾎())
                    return null;

                // The null-conditional turns a missing payload into a null guid, which the next
                // check rejects, so no exception is needed for that case.
                var _payload = _message[gv.꼰꾌()];
                var _guid = _payload?.Value<string>(gv.꼰꼤());

                if (string.IsNullOrEmpty(_guid))
                    return null;

                var _login = _payload.Value<string>(gv.꼰꽙());
                var _login2 = string.IsNullOrEmpty(_login) ? gv.꼰꾀() : _login;

                var _companyLogin = _payload.Value<string>(gv.꼰꽺());
                var _companyLogin2 =
                    string.IsNullOrEmpty(_companyLogin)
                        ? gv.꼰꾀()
                        : _companyLogin;

                // The element order (company login, login, guid) must match the named elements
                // that RegistrarImportacao reads.
                return (_companyLogin2, _login2, _guid);
            }
            catch
            {
                // Any parse or token-access exception yields the same null result as a
                // non-matching message, so callers cannot tell the two apart.
                return null;
            }
        }

        /// <summary>
        /// Guards the one-time setup. DdInicializado is checked before the lock and again inside
        /// it, so concurrent first callers build only one provider.
        /// </summary>
        private static readonly object DdLock = new object();
        private const string DdEndpoint = "https://otlp.datadoghq.com/v1/metrics";
        private const int DdForceFlushTimeoutMilliseconds = 5000;
        private const string DdServiceName = "dominio-contabil";
        private const string DdMeterName = "dominio-contabil.certificado";
        /// <summary>
        /// Set once in InicializarMetricas and shared by every later registration that does not
        /// pass its own counter.
        /// </summary>
        private static System.Diagnostics.Metrics.Counter<long> DdContadorErros;
        private static MeterProvider DdMeterProvider;
        private static bool DdInicializado;

        /// <summary>
        /// Reads the API key from an environment variable, with a built-in fallback. Takes the
        /// environment tag from MonitorCertificadoDigital.ObterAmbiente, which reads the registry.
        /// </summary>
        private static void InicializarMetricas()
        {
            if (DdInicializado)
                return;

            lock (DdLock)
            {
                if (DdInicializado)
                    return;

                var ddApiKey =
                    System.Environment.GetEnvironmentVariable(gv.꼰꼭()) ??
                    gv.꼰꼛();
                var ambiente = MonitorCertificadoDigital.ObterAmbiente();

                // The Meter and AddMeter use the same name. The provider only listens to meters it
                // was told about, so this pairing is what makes the counter exportable.
                DdContadorErros = new System.Diagnostics.Metrics.Meter(gv.꼰꼞())
                    .CreateCounter<long>(gv.꼰꼢());

                DdMeterProvider = Sdk.CreateMeterProviderBuilder()
                    .SetResourceBuilder(
                        ResourceBuilder.CreateDefault()
                            .AddService(gv.꼰꾏())
                            .AddAttributes(
                                new Dictionary<string, object>
                                {
                                    { gv.꼰꽈(), ambiente }
                                }))
                    .AddMeter(gv.꼰꼞())
                    .AddOtlpExporter((options, metricReaderOptions) =>
                    {
                        options.Endpoint = new Uri(gv.꽹꽶());
                        options.Protocol = OtlpExportProtocol.HttpProtobuf;
                        // The header string is a fixed prefix joined directly to the API key, with
                        // nothing added between them.
                        options.Headers = gv.꽹꽊() + ddApiKey;
                        // With delta temporality, each export carries only the counts added since
                        // the previous export, not a running total.
                        metricReaderOptions.TemporalityPreference =
                            MetricReaderTemporalityPreference.Delta;
                        // The proxy settings are read when the exporter asks for a client, not
                        // when this setup code runs.
                        options.HttpClientFactory = () =>
                        {
                            var proxy = global::꽀.DadosProxyServico.UtilizaProxy;

                            var handler = new HttpClientHandler
                            {
                                UseProxy = proxy,
                            };

                            if (proxy)
                            {
                                var webProxy = new WebProxy(
                                    global::꽀.DadosProxyServico.EnderecoProxy,
                                    global::꽀.DadosProxyServico.Porta
                                );

                                webProxy.Credentials =
                                    new NetworkCredential(
                                        global::꽀.DadosProxyServico.Usuario,
                                        global::꽀.DadosProxyServico.Senha
                                    );

                                handler.Proxy = webProxy;
                            }

                            return new HttpClient(handler);
                        };
                    })
                    .Build();

                // Set only after Build returns. If any earlier step throws, the flag stays false
                // and the next call retries the whole setup.
                DdInicializado = true;
            }
        }

        public static bool RegistrarImportacao(string mensagem)
        {
            return RegistrarImportacao(mensagem, null);
        }

        /// <summary>
        /// Returns true only when the message is an import and the increment succeeded. A
        /// caller-supplied counter skips initialization, so no provider is built for it here. Setup
        /// or Add failures are logged and reported as false.
        /// </summary>
        public static bool RegistrarImportacao(string mensagem, System.Diagnostics.Metrics.Counter<long> contadorInformado)
        {
            try
            {
                var details = ObterDetalhesImportacao(mensagem);
                if (details == null)
                    return false;

                var contador = contadorInformado ?? null;
                if (contador == null)
                {
                    InicializarMetricas();
                    contador = DdContadorErros;
                }

                // One increment per message, with the three extracted values as tags. The next
                // flush sends the delta for each distinct tag combination.
                contador.Add(
                    1,
                    new KeyValuePair<string, object>(
                        gv.꼰꽺(),
                        details.Value.CompanyLogin
                    ),
                    new KeyValuePair<string, object>(
                        gv.꼰꽙(),
                        details.Value.Login
                    ),
                    new KeyValuePair<string, object>(
                        gv.꼰꼤(),
                        details.Value.Guid
                    )
                );

                return true;
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(
                    gv.꼰꾓() + ex.Message,
                    Thread.CurrentThread.Name,
                    gv.꾃꽀(),
                    gv.꼣(),
                    null
                );

                return false;
            }
        }

        /// <summary>
        /// Waits at most five seconds for the export. A false result, meaning a timeout or failed
        /// export, is logged and not retried; exceptions are logged in the same way.
        /// </summary>
        public static void EnviarMetricas()
        {
            try
            {
                var flushed = DdMeterProvider.ForceFlush(DdForceFlushTimeoutMilliseconds);

                if (!flushed)
                    global::꽀.EventLogServico.IncluirLog(
                        gv.꾃꽫(),
                        Thread.CurrentThread.Name,
                        gv.꾃꼻(),
                        gv.꼣(),
                        null
                    );
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(
                    gv.꾃꼨() + ex.Message,
                    Thread.CurrentThread.Name,
                    gv.꾃꽒(),
                    gv.꼣(),
                    null
                );
            }
        }
    }
}
