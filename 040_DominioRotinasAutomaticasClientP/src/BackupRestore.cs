using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using Amazon.KeyManagementService;
using Dominio.RotinasAutomaticas.Client.Common.Crypto;
using Dominio.RotinasAutomaticas.Client.RClone;
using Dominio.RotinasAutomaticas.Core.Common.Aws;
using Dominio.RotinasAutomaticas.Core.Common.Configuration;
using Dominio.RotinasAutomaticas.Core.Common.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using OpenTelemetry.Logs;
using OpenTelemetry.Metrics;
using OpenTelemetry.Trace;
using Dominio.RotinasAutomaticas.Client.Common.Aws;
using Dominio.RotinasAutomaticas.Client.PbInterop.Observability;

namespace Dominio.RotinasAutomaticas.Client.PbInterop
{
    // CLSID e ProgID fixos do componente COM.
    [ComVisible(true)]
    [Guid("4A20516B-D058-4F49-A082-CD90D65EFA6F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IBackupRestore2))]
    [ProgId(ProgIdentifier)]
    public sealed class BackupRestore : IBackupRestore, IBackupRestore2
    {
        internal const string ProgIdentifier = "Dominio.RotinasAutomaticas.BackupRestore";
        internal const string CabecalhoDetalheTecnico = "[Detalhe técnico]";
        private const int OtelFlushTimeoutMs = 2000; // curto, se o backend OTLP está lento ou ausente o COM retorna mesmo assim

        // Diretório padrão do log do PbInterop (expandido antes do uso; o FileLoggerProvider cria a pasta sozinho).
        private const string LogDirectoryTemplate = @"%ProgramData%\Dominio\PbInterop";
        private const string LogDailyPrefix = "pbinterop";
        /// <summary>
        /// Kept separate from the container so failures while building the container can still be
        /// written to the log file.
        /// </summary>
        private static readonly Lazy<ILoggerFactory> BootstrapLoggerFactory = new(CriarBootstrapLoggerFactory, LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// Lazy with ExecutionAndPublication builds the container at most once per process even
        /// with concurrent COM calls; if BuildContainer throws, Lazy caches that exception and
        /// every later call gets it again.
        /// </summary>
        private static readonly Lazy<IServiceProvider> Container = new(BuildContainer, LazyThreadSafetyMode.ExecutionAndPublication);
        internal const bool RecursivoPadrao = false;

        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void LoadTypeLibEx(string strTypeLibName, RegKind regKind, [MarshalAs(UnmanagedType.Interface)] out ITypeLib typeLib);

        [DllImport("oleaut32.dll", PreserveSig = false)]
        private static extern void UnRegisterTypeLib(ref Guid libID, ushort wVerMajor, ushort wVerMinor, int lcid, SYSKIND syskind);

        enum RegKind
        {
            Default = 0,
            Register = 1,
            None = 2
        }

        private string _lastError = string.Empty;

        /// <summary>
        /// Disposing the container on process exit releases the singletons, including the
        /// OpenTelemetry providers; the IsValueCreated check avoids building the container just to
        /// dispose it.
        /// </summary>
        static BackupRestore()
        {
            AppDomain.CurrentDomain.ProcessExit += (_, __) =>
            {
                if (Container.IsValueCreated)
                    if (Container.Value is IDisposable d) d.Dispose();
            };
        }

        public int RestaurarBackup(string s3Prefix, string destinoLocal)
            => ExecutarRestore(s3Prefix, destinoLocal, recursivo: RecursivoPadrao, metodo: nameof(RestaurarBackup));

        public int RestaurarBackupEx(string s3Prefix, string destinoLocal, bool recursivo)
            => ExecutarRestore(s3Prefix, destinoLocal, recursivo, metodo: nameof(RestaurarBackupEx));

        private int ExecutarRestore(string s3Prefix, string destinoLocal, bool recursivo, string metodo)
        {
            // Cleared on every call so GetLastError never reports a failure from an earlier call;
            // _lastError is per instance, so each COM object keeps its own.
            _lastError = string.Empty;

            try
            {
                using var scope = Container.Value.CreateScope();
                var service = scope.ServiceProvider.GetRequiredService<BackupRestoreService>();
                // The COM entry point is synchronous, so the async restore is blocked on here;
                // there is no way to cancel it.
                int baixados = service.RestaurarAsync(s3Prefix, destinoLocal, recursivo, CancellationToken.None).GetAwaiter().GetResult();

                // Zero files is returned as the count but treated as an error for GetLastError, so
                // the caller still receives a readable reason.
                if (baixados == 0)
                    _lastError = MensagemErroDownload.NenhumArquivoEncontrado(recursivo);

                return baixados;
            }
            catch (Exception ex)
            {
                // O logger do container só existe se BuildContainer conseguiu concluir; por isso o
                // fallback para o logger de bootstrap, sem o qual erros de inicialização não
                // apareceriam em lugar nenhum.
                var logger = TentarResolverLoggerDoContainer();
                _lastError = MontarLastError(ex, logger);
                TentarLogarErro(logger ?? ObterBootstrapLogger(), ex, metodo, s3Prefix, destinoLocal, recursivo);
                return 0; // Regra 1: não propagar exceção para o chamador COM — contrato legado de erros via GetLastError
            }
            finally { FlushOpenTelemetry(); }
        }

        public string GetLastError() => _lastError;

        private static Microsoft.Extensions.Logging.ILogger? TentarResolverLoggerDoContainer()
        {
            try { return Container.Value.GetRequiredService<ILogger<BackupRestore>>(); }
            catch { return null; }
        }

        // Nunca deixa uma falha de log mascarar o erro operacional original — é o último recurso,
        // por isso engolido e tolerante à ausência de logger (null).
        private static void TentarLogarErro(Microsoft.Extensions.Logging.ILogger? logger, Exception ex, string metodo, string s3Prefix, string destinoLocal, bool recursivo)
        {
            if (logger is null) return;
            try
            {
                logger.LogError(ex, "Falha em {Metodo}(prefix={Prefix}, destino={Destino}, recursivo={Recursivo})",
                    metodo, s3Prefix, destinoLocal, recursivo);
            }
            catch
            {
                // nada melhor que isso sobrou para fazer do erro de log em si
            }
        }

        // Mensagem amigável por padrão; com Debug habilitado no logger, devolve o detalhe técnico
        // (mensagem, stack e exceções internas).
        internal static string MontarLastError(Exception ex, Microsoft.Extensions.Logging.ILogger? logger)
        {
            try
            {
                var amigavel = MensagemErroDownload.Traduzir(ex);

                bool temLogger;
                bool debugHabilitado;
                try
                {
                    temLogger = logger is not null;
                    // IsEnabled is guarded because a faulty logger must not keep the error message
                    // from being built; in that case the friendly text is used.
                    debugHabilitado = temLogger && logger!.IsEnabled(LogLevel.Debug);
                }
                catch
                {
                    temLogger = false;
                    debugHabilitado = false;
                }

                // For example, with the Debug level enabled the caller sees the message, stack
                // trace and each InnerException, one level after another, instead of the
                // translated message.
                return debugHabilitado ? FormatarErroDetalhado(ex) : amigavel;
            }
            catch
            {
                // Last resort if translation itself fails: the raw exception text, or a fixed
                // message when ex is null.
                return ex?.ToString() ?? "Não foi possível realizar o download dos arquivos gerados pelas Rotinas Automáticas. Tente novamente mais tarde.";
            }
        }

        internal static string FormatarErroDetalhado(Exception ex)
        {
            var sb = new StringBuilder();
            AppendExceptionDetalhada(sb, ex, 0);
            return sb.ToString();
        }

        private static void AppendExceptionDetalhada(StringBuilder sb, Exception ex, int nivel)
        {
            // Only inner exceptions get the "InnerException:" header; the recursion follows the
            // InnerException chain until it is null.
            if (nivel > 0)
                sb.AppendLine().Append("InnerException: ");

            sb.Append(ex.Message);

            if (!string.IsNullOrWhiteSpace(ex.StackTrace))
                sb.AppendLine().Append("StackTrace: ").Append(ex.StackTrace);

            if (ex.InnerException is not null)
                AppendExceptionDetalhada(sb, ex.InnerException, nivel + 1);
        }

        private static void FlushOpenTelemetry()
        {
            // Evita materializar o container aqui: se ele ainda não foi criado, não há telemetria a esvaziar.
            if (!Container.IsValueCreated) return;

            // Reached only after IsValueCreated is true, so reading Value here never triggers
            // BuildContainer or rethrows its failure.
            var sp = Container.Value;
            try
            {
                // Each ForceFlush waits up to OtelFlushTimeoutMs, so a slow backend can add up to
                // about 6 seconds (3 × 2000 ms) to a call before it returns.
                sp.GetService<TracerProvider>()?.ForceFlush(OtelFlushTimeoutMs);
                sp.GetService<MeterProvider>()?.ForceFlush(OtelFlushTimeoutMs);
                sp.GetService<LoggerProvider>()?.ForceFlush(OtelFlushTimeoutMs);
            }
            catch { /* best-effort, nunca interfere no resultado */ }
        }

        internal static FileLoggerProvider? CriarFileLoggerProvider(string? diretorio = null)
        {
            try
            {
                // Repassa o diretorio como veio — é o FileLoggerProvider que cria a pasta sozinho
                // quando ele não existe. Só usa (e expande) LogDirectoryTemplate quando o chamador
                // não informou um diretorio explicito.
                var dir = diretorio ?? Environment.ExpandEnvironmentVariables(LogDirectoryTemplate);
                return new FileLoggerProvider(new FileLoggerOptions
                {
                    Directory = dir,
                    DailyFilePrefix = LogDailyPrefix,
                    MinimumLevel = LogLevel.Debug,
                    UseUtcTimestamp = false,
                    TimestampFormat = "yyyy-MM-dd HH:mm:ss.fff",
                    BracketTimestamp = true
                });
            }
            catch { return null; } // falha de diretório/IO/fora de Windows nunca derruba o restore
        }

        // Usado apenas para registrar falhas de configuração do próprio PbInterop, antes do
        // container de DI existir (por isso tolerante a falhas: não pode derrubar o restore).
        private static ILoggerFactory CriarBootstrapLoggerFactory()
        {
            return CriarLoggerFactoryDeArquivo(null);
        }

        // Qualquer falha ao criar o logger de arquivo resulta num NullLoggerFactory.
        internal static ILoggerFactory CriarLoggerFactoryDeArquivo(string? diretorio)
        {
            try
            {
                var fileLoggerProvider = CriarFileLoggerProvider(diretorio);
                if (fileLoggerProvider is null)
                    return NullLoggerFactory.Instance;
                return LoggerFactory.Create(builder =>
                {
                    builder.SetMinimumLevel(LogLevel.Debug);
                    builder.AddProvider(fileLoggerProvider);
                });
            }
            catch
            {
                return NullLoggerFactory.Instance;
            }
        }

        private static IServiceProvider BuildContainer()
        {
            var bootstrapLogger = ObterBootstrapLogger();

            // O diretório do assembly (e não o BaseDirectory do processo hospedeiro) é usado para
            // localizar o appsettings.json; sem Location, cai no AppContext.BaseDirectory.
            var assemblyLocation = typeof(BackupRestore).Assembly.Location;
            // Assembly.Location is empty when the assembly is loaded without a file path, which is
            // why the base directory is the fallback.
            var baseDir = !string.IsNullOrEmpty(assemblyLocation) ? Path.GetDirectoryName(assemblyLocation) : AppContext.BaseDirectory;
            // A relative or empty base directory would make SetBasePath and appsettings.json
            // resolve against an unpredictable working directory, so initialization stops here.
            if (string.IsNullOrWhiteSpace(baseDir) || !Path.IsPathRooted(baseDir))
            {
                var ex = new InvalidOperationException(
                    $"Nao foi possivel resolver o diretorio base absoluto do assembly (baseDir='{baseDir}', assemblyLocation='{assemblyLocation}').");
                bootstrapLogger?.LogError(ex, "Falha irrecuperável ao inicializar o PbInterop.");
                // Throwing here fails the Lazy container, so every COM call returns 0 with this
                // error through GetLastError.
                throw ex;
            }

            var config = ConstruirConfiguracaoTolerante(baseDir, bootstrapLogger);
            var services = new ServiceCollection();

            services.AddLogging(builder =>
            {
                var loggingSection = new LoggingSectionOptions();
                config.GetSection(LoggingSectionOptions.SectionName).Bind(loggingSection);

                builder.SetMinimumLevel(LogLevel.Debug);
                builder.AddProvider(new FileLoggerProvider(new FileLoggerOptions
                {
                    Directory = Environment.ExpandEnvironmentVariables(loggingSection.Path ?? LogDirectoryTemplate),
                    DailyFilePrefix = LogDailyPrefix
                }));
            });

            // Resolvido uma única vez e repassado ao OpenTelemetryConfig. Resolução tolerante a
            // falha: se não der para resolver (EC2 indisponível, IMDS bloqueado), cai no MachineName
            // para não travar a inicialização.
            var hostName = ResolverHostNameTolerante(services, bootstrapLogger);

            // A telemetria nunca deve impedir o componente de funcionar: falhas na sua configuração
            // apenas deixam o serviço seguir sem OpenTelemetry.
            try
            {
                OpenTelemetryConfig.Configurar(services, config, hostName);
            }
            catch (Exception ex)
            {
                bootstrapLogger?.LogError(ex, "Falha ao configurar o OpenTelemetry; seguindo sem telemetria.");
            }

            // ValidateOnStart only takes effect when options validation is started by a host; with
            // a bare BuildServiceProvider, options bind and validate on first use.
            services.AddOptions<PbInteropOptions>()
                    .Bind(config.GetSection("PbInterop"))
                    .ValidateOnStart();

            services.AddOptions<Dominio.RotinasAutomaticas.Client.Common.Crypto.KmsOptions>()
                    .Bind(config.GetSection("Kms"))
                    .ValidateOnStart();

            services.AddOptions<RcloneClientOptions>()
                    .Bind(config.GetSection("Rclone"))
                    .ValidateOnStart();

            // Região e endpoint (opcional) do cliente KMS vêm de PbInteropOptions.
            services.AddSingleton<IAmazonKeyManagementService>(sp =>
            {
                var opts = sp.GetRequiredService<IOptions<PbInteropOptions>>().Value;
                var clientConfig = new AmazonKeyManagementServiceConfig
                {
                    RegionEndpoint = Amazon.RegionEndpoint.GetBySystemName(opts.Region)
                };
                if (!string.IsNullOrWhiteSpace(opts.KmsServiceUrl))
                    clientConfig.ServiceURL = opts.KmsServiceUrl;
                return new AmazonKeyManagementServiceClient(clientConfig);
            });
            services.AddSingleton<IRcloneClient, RcloneClient>();
            services.AddSingleton<IRelatorioEncryptionService, RelatorioEncryptionService>();
            // Scoped, so each ExecutarRestore gets a fresh service from its own scope, while the
            // clients and encryption service are shared singletons.
            services.AddScoped<BackupRestoreService>();

            try
            {
                var provider = services.BuildServiceProvider();
                // With no host to start them, the providers start when first resolved: here, so that
                // the restore's activities and metrics are recorded and exported.
                provider.GetService<TracerProvider>();
                provider.GetService<MeterProvider>();
                return provider;
            }
            catch (Exception ex)
            {
                bootstrapLogger?.LogError(ex, "Falha irrecuperável ao construir o container de DI do PbInterop.");
                throw;
            }
        }

        private static ILogger? ObterBootstrapLogger()
        {
            try { return BootstrapLoggerFactory.Value.CreateLogger<BackupRestore>(); }
            catch { return null; } // nunca interfere se o ILoggerFactory de bootstrap falhar
        }

        // Tenta primeiro com o AWS Secrets Manager; se falhar, recarrega sem ele para que o
        // componente siga funcionando (sem os segredos nesta sessão).
        private static IConfiguration ConstruirConfiguracaoTolerante(string baseDir, Microsoft.Extensions.Logging.ILogger? bootstrapLogger)
        {
            // The second attempt also rebuilds the proxy defaults, so a failure in the Secrets
            // Manager source does not leave the proxy unset.
            try { return ConstruirConfiguracao(baseDir, incluirSecretsManager: true); }
            catch (Exception ex)
            {
                bootstrapLogger?.LogError(ex, "Falha ao carregar a configuração com o AWS Secrets Manager; recarregando sem ele. Segredos (ex.: DD_API_KEY para o OTLP) não estarão disponíveis nesta sessão.");
            }

            try { return ConstruirConfiguracao(baseDir, incluirSecretsManager: false); }
            catch (Exception ex)
            {
                bootstrapLogger?.LogError(ex, "Falha irrecuperável ao carregar a configuração do PbInterop.");
                throw;
            }
        }

        private static string ResolverHostNameTolerante(IServiceCollection services, Microsoft.Extensions.Logging.ILogger? bootstrapLogger)
        {
            try { return ResolverHostName(services); }
            catch (Exception ex)
            {
                bootstrapLogger?.LogWarning(ex, "Falha ao resolver o host name; usando MachineName.");
                var fallback = Environment.MachineName;
                // On failure the machine name is registered the same way, so services that need
                // IEC2InstanceIdProvider still resolve and agree with the host name given to
                // telemetry.
                services.AddSingleton<IEC2InstanceIdProvider>(new PreResolvedEC2InstanceIdProvider(fallback));
                return fallback;
            }
        }

        private static string ResolverHostName(IServiceCollection services)
        {
            services.AddEc2InstanceMetadata();
            // A temporary provider is built only to ask for the instance id once; the id is then
            // registered as a pre-resolved provider, added after the metadata registration, so
            // later resolutions get it without another lookup.
            using var tempSp = services.BuildServiceProvider();
            var instanceId = tempSp.GetRequiredService<IEC2InstanceIdProvider>().GetInstanceIdAsync().GetAwaiter().GetResult();
            services.AddSingleton<IEC2InstanceIdProvider>(new PreResolvedEC2InstanceIdProvider(instanceId));
            return instanceId;
        }

        // appsettings.json + appsettings.{DOTNET_ENVIRONMENT}.json + variáveis de ambiente com prefixo;
        // aplica o proxy configurado e, opcionalmente, acrescenta o AWS Secrets Manager.
        private static IConfiguration ConstruirConfiguracao(string baseDir, bool incluirSecretsManager)
        {
            var env = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT");
            var builder = new ConfigurationBuilder()
                .SetBasePath(baseDir)
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                .AddJsonFile($"appsettings.{env}.json", optional: true, reloadOnChange: false)
                .AddEnvironmentVariables("DOMINIO_PBINTEROP_");

            // The proxy must be applied before the Secrets Manager source is added, so a first
            // build without it is needed just to read the Proxy section; that same proxy is then
            // handed to AddSecretsManager.
            var proxy = builder.Build().GetSection("Proxy").Get<ProxyOptions>() ?? new();
            HttpProxyDefaults.Configurar(proxy);

            if (incluirSecretsManager)
            {
                // The options callback builds the configuration again to read the SecretsManager
                // section, so the settings from the JSON files and environment variables decide
                // how the secrets source itself connects.
                builder.AddSecretsManager(options =>
                    builder.Build().GetSection("SecretsManager").Bind(options), proxy);
            }

            return builder.Build();
        }

        private static string ComHostPath()
        {
            var path = Path.GetDirectoryName(typeof(BackupRestore).Assembly.Location);
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("Não foi possível resolver o diretório do assembly para localizar o comhost.");
            // The type library is registered from the comhost file next to the assembly, not from
            // the managed DLL.
            return Path.Combine(path, "Dominio.RotinasAutomaticas.Client.PbInterop.comhost.dll");
        }

        [ComRegisterFunction]
        private static void OnComRegister(Type type)
        {
            LoadTypeLibEx(ComHostPath(), RegKind.Register, out _);
        }

        [ComUnregisterFunction]
        private static void OnComUnregister(Type type)
        {
            try
            {
                // RegKind.None loads the library without registering it, only to read its GUID,
                // version, LCID and platform for UnRegisterTypeLib.
                LoadTypeLibEx(ComHostPath(), RegKind.None, out var typeLib);
                typeLib.GetLibAttr(out var libAttrPtr);

                try
                {
                    var libAttr = Marshal.PtrToStructure<TYPELIBATTR>(libAttrPtr);
                    var guid = libAttr.guid;
                    UnRegisterTypeLib(ref guid, (ushort)libAttr.wMajorVerNum, (ushort)libAttr.wMinorVerNum, libAttr.lcid, libAttr.syskind);
                }
                finally
                {
                    // TYPELIBATTR is owned by the type library and must be returned through
                    // ReleaseTLibAttr, even when unregistration throws.
                    typeLib.ReleaseTLibAttr(libAttrPtr);
                }
            }
            catch { }
        }
    }
}
