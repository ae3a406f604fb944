/*
 * Sets up OpenTelemetry export once per process and gives subclasses the shared logger, trace
 * service and container. Each constructor call reads a registry value and uses it to choose an API
 * key, an OTLP endpoint and an environment name, then builds exporter options from them. Only the
 * first call that completes the lock-guarded registration fills the static fields; options built
 * by later calls are discarded. Any failure during setup is written to the event log with the
 * supplied connection and then swallowed. Construction therefore does not throw from that path,
 * and the accessors may return null.
 */
using ConexoesDBODBC.Sybase;
using Dominio.Observability.ApplicationCore.DomainModel.Services;
using Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using OpenTelemetry.Exporter;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace 꼨
{
    public abstract class TelemetryBase
    {
        /// <summary>
        /// Lock object for registration; the static fields below are shared by every subclass
        /// instance in the process.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static Container sharedContainer;
        private static ILogger sharedLogger;
        private static ITracesService sharedTracesService;
        private static bool initialized;

        /// <summary>
        /// Connection supplied to the constructor; it is also passed to the event log when setup
        /// fails.
        /// </summary>
        protected readonly MultiConexaoSybase 꼴꼥;
        /// <summary>
        /// Environment name chosen for this instance from the registry branch; it is set even when
        /// the shared registration was already done with another value.
        /// </summary>
        protected readonly string 꼴꼦;

        /// <summary>
        /// These accessors return null until a registration has succeeded.
        /// </summary>
        protected Container 꽀() => sharedContainer;
        protected ILogger 꽫() => sharedLogger;
        protected ITracesService 꼻() => sharedTracesService;

        public TelemetryBase(MultiConexaoSybase connection = null)
        {
            this.꼴꼥 = connection;

            try
            {
                string endpoint, apiKey;

                string environmentName;
                // A missing key at any level makes the null-conditional chain yield null, which
                // falls through to the last branch below; only a thrown exception uses the
                // fallback value in the catch.
                try
                {
                    using (var baseKey = Registry.LocalMachine?
                                                .OpenSubKey(a.gv.꽨())?
                                                .OpenSubKey(a.gv.꽅())?
                                                .OpenSubKey(a.gv.꽧()))
                    {
                        environmentName = baseKey?.GetValue(a.gv.꼰꽧())?.ToString()?.ToLower();
                    }
                }
                catch
                {
                    environmentName = a.gv.꽵();
                }

                // Exactly one of three branches sets the key, endpoint and environment; any
                // unmatched value, including null, takes the last one.
                if (environmentName == a.gv.꼰꾁())
                {
                    apiKey = a.gv.꼫꼚();
                    endpoint = a.gv.꼫꽹();
                    this.꼴꼦 = a.gv.꼨꽤();
                }
                else if (environmentName == a.gv.꼨꾔())
                {
                    apiKey = a.gv.꼫꽜();
                    endpoint = a.gv.꼫꽾();
                    this.꼴꼦 = a.gv.꼨꽖();
                }
                else
                {
                    apiKey = a.gv.꼫꾍();
                    endpoint = a.gv.꼫꼳();
                    this.꼴꼦 = a.gv.꼨꾋();
                }

                // HttpProtobuf sends over HTTP, and the Simple processor exports each item as it
                // completes instead of batching.
                OtlpExporterOptions otlp = new OtlpExporterOptions
                {
                    Endpoint = new Uri(endpoint),
                    Protocol = OtlpExportProtocol.HttpProtobuf,
                    Headers = $"{a.gv.꼫꼙()}{apiKey}",
                    ExportProcessorType = OpenTelemetry.ExportProcessorType.Simple,
                    HttpClientFactory = () =>
                    {
                        HttpClientHandler clientHandler;
                        // Proxy settings are read when the factory runs, not when these options
                        // are built, so each new client reflects their values at that moment.
                        if (global::꽀.DadosProxyServico.UtilizaProxy)
                        {
                            clientHandler = new HttpClientHandler
                            {
                                Proxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta),
                                DefaultProxyCredentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha),
                                UseProxy = global::꽀.DadosProxyServico.UtilizaProxy
                            };
                        }
                        else
                        {
                            clientHandler = new HttpClientHandler();
                        }

                        return new HttpClient(clientHandler);
                    },
                };

                // This is reached for every instance, but RegisterServices ignores the options
                // once a registration has succeeded.
                RegisterServices(new RegisterServicesOptions
                {
                    OtlpExporterOptions = otlp,
                    Environment = this.꼴꼦
                });
            }
            catch (Exception ex)
            {
                // The failure is logged with the current thread name and this instance's
                // connection, then swallowed; fields assigned before the failure keep their
                // values.
                global::꽀.EventLogServico.IncluirLog($"{a.gv.꼫꽡()}{ex.Message}{Environment.NewLine}{ex.StackTrace}", 
                                Thread.CurrentThread.Name, 
                                a.gv.꼫꽽(), 
                                a.gv.꼣(), 
                                this.꼴꼥);
            }
        }

        /// <summary>
        /// Double-checked lock: the outer test skips locking once the flag is set, and the inner
        /// test stops a thread that waited on the lock from building a second container.
        /// </summary>
        private static void RegisterServices(RegisterServicesOptions options)
        {
            if (initialized)
            {
                return;
            }

            lock (syncRoot)
            {
                if (initialized)
                {
                    return;
                }

                // If building the container or resolving a service throws, initialized stays
                // false, so a later constructor call retries the registration.
                var container = new Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection.Container(options);

                sharedLogger = container.Kernel.GetService<ILogger>();
                sharedTracesService = container.Kernel.GetService<ITracesService>();
                sharedContainer = container;

                // The flag is set last, so it becomes true only after all three shared fields are
                // assigned.
                initialized = true;
            }
        }
    }
}
