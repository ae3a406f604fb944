using System;
using Microsoft.Extensions.DependencyInjection;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using ConexoesDBODBC.Sybase;
using RENRATOR.InvoiceEvents.Infrastructure.DependencyInjection;

namespace RENRATOR.InvoiceEvents.Exports
{
    // CA1506: this is the COM-interop façade — every static method has documented cyclomatic
    // complexity due to the multiple try/catch + null-check branches required for safe interop.
    // Suppression is class-level rather than per-method (CA1506 fires only for the highest-complexity
    // member, which is the static constructor — its single suppression covers the whole class).
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1506:Avoid excessive class coupling",
        Justification = "COM-interop façade class; complexity inherent to the try/catch pattern required for PowerBuilder safety.")]
    public static class ContainerFactory
    {
        /// <summary>
        /// Replaced wholesale, never mutated, so a reader that captured the old Lazy keeps a
        /// consistent container; an already-built provider is not disposed when swapped.
        /// </summary>
        private static volatile Lazy<IServiceProvider> _provider;

        // Optional stored connection (PowerBuilder hands a connection at Initialize time);
        // when null the connection is created on demand via IConnectionFactory.
        private static volatile MultiConexaoSybase _storedConexao;
        /// <summary>
        /// Holds a boxed IntPtr so a null check can tell "never set" apart from a zero handle; a
        /// zero handle passed in still counts as set.
        /// </summary>
        private static volatile object _storedHdbc;

        // Current adapter name + ODBC credentials written by InvoiceEvents_InitDb / InvoiceEvents_InitDbAuth.
        // Volatile so the PowerBuilder-thread write is immediately visible on the thread pool.
        private static volatile string _configuredConnectionName;
        private static volatile string _dbUser;
        private static volatile string _dbPassword;

        // Proxy configuration written by InvoiceEvents_InitProxy; volatile for cross-thread visibility.
        private static volatile ProxyConfig _proxyConfig;

        /// <summary>
        /// Disconnects a <see cref="MultiConexaoSybase"/> created by <see cref="CreateScope"/>.
        /// Overridable for test isolation — tests reassign this delegate to a recorder spy so the real
        /// <c>Desconectar()</c> (blocking database I/O) is never called from tests.
        /// </summary>
        internal static Action<MultiConexaoSybase> ConnectionCloser;

        /// <summary>
        /// Takes precedence over any handle or DSN configured later, since CreateScope checks this
        /// connection first and only Reset clears it.
        /// </summary>
        public static void Initialize(MultiConexaoSybase conexao)
        {
            if (conexao is null) throw new ArgumentNullException(nameof(conexao));
            // Written before the provider is rebuilt, so a scope created after the new Lazy is
            // visible also sees this connection.
            _storedConexao = conexao;
            // Rebuild the provider so the container picks up the new MultiConexaoSybase.
            _provider = CreateLazy();
        }

        internal static void SetConnectionName(string name)
        {
            // Blank or whitespace names fall back to "Contabil", the same default the static
            // constructor and Reset use.
            var normalized = string.IsNullOrWhiteSpace(name) ? "Contabil" : name;
            _configuredConnectionName = normalized;
            // Do NOT rebuild the provider here. The next CreateScope() call will read
            // _configuredConnectionName at that time, so the new name takes effect for
            // the next export without tearing down the DI container between successive
            // PowerBuilder calls in the same session.
        }

        internal static void SetDbCredentials(string dsn, string user, string password)
        {
            // DSN follows the same "Contabil" fallback; null user or password become empty strings
            // so the factory never receives null credentials.
            var normalizedDsn = string.IsNullOrWhiteSpace(dsn) ? "Contabil" : dsn;
            _configuredConnectionName = normalizedDsn;
            _dbUser = user ?? string.Empty;
            _dbPassword = password ?? string.Empty;
            // Do NOT rebuild the provider here (same reasoning as SetConnectionName).
        }

        internal static void SetDbHandle(IntPtr hdbc)
        {
            // Boxes the IntPtr into an object field; clearing it again is only possible through
            // Reset or InitializeForTest.
            _storedHdbc = hdbc;
            // Do NOT rebuild the provider here (same reasoning as SetConnectionName).
        }

        public static void SetProxy(ProxyConfig proxy)
        {
            // Null means no proxy, so GetProxyConfig never returns null after the static
            // constructor has run.
            _proxyConfig = proxy ?? new ProxyConfig { Enabled = false };
        }

        public static ProxyConfig GetProxyConfig() => _proxyConfig;

        /// <summary>Test-only: builds a container with caller-supplied registrations (fakes).</summary>
        internal static void InitializeForTest(Action<IServiceCollection> configure)
        {
            // Cleared so fakes registered by the test are not overridden by a connection or handle
            // left from an earlier test.
            _storedConexao = null;
            _storedHdbc = null;
            _provider = new Lazy<IServiceProvider>(() =>
            {
                var sc = new ServiceCollection();
                // Caller registrations go in before AddInvoiceEvents; whether a fake wins over the
                // default depends on how AddInvoiceEvents registers (Add vs TryAdd).
                configure?.Invoke(sc);
                sc.AddInvoiceEvents();
                return sc.BuildServiceProvider();
            }, isThreadSafe: true);
        }

        public static IServiceProvider GetServiceProvider() => _provider.Value;

        public static IServiceScope CreateScope()
        {
            // The first call builds the container; any registration error surfaces here and on
            // every later call until the provider is replaced.
            var scope = _provider.Value.GetRequiredService<IServiceScopeFactory>().CreateScope();
            // Local copy of the volatile field so the null check and the assignment use the same
            // reference if Initialize runs concurrently.
            var storedConexao = _storedConexao;
            if (storedConexao is not null)
            {
                // PowerBuilder handed a live connection at InvoiceEvents_Initialize — reuse it.
                scope.ServiceProvider.GetRequiredService<IConnectionAccessor>().Conexao = storedConexao;
                return new ScopeWithConnection(scope, null); // null = don't close (caller owns the connection)
            }

            // Checked only when no MultiConexaoSybase was stored, so a stored connection always
            // wins over a stored handle.
            var storedHdbc = _storedHdbc;
            if (storedHdbc is not null)
            {
                // PowerBuilder handed a raw HDBC handle via SetDbHandle — use it for ADO.NET.
                scope.ServiceProvider.GetRequiredService<IConnectionAccessor>().Hdbc = (IntPtr)storedHdbc;
                return new ScopeWithConnection(scope, null); // null = don't close (caller owns the connection)
            }

            // Create a connection on demand via the live IConnectionFactory implementation.
            var conexao = scope.ServiceProvider.GetRequiredService<IConnectionFactory>().Create(
                name: _configuredConnectionName,
                user: _dbUser,
                password: _dbPassword);
            // The connection is attached to the scope and also passed as owned, so disposing the
            // returned scope closes it.
            scope.ServiceProvider.GetRequiredService<IConnectionAccessor>().Conexao = conexao;
            return new ScopeWithConnection(scope, conexao);
        }

        /// <summary>
        /// Closes and releases a <see cref="MultiConexaoSybase"/> connection created by
        /// <see cref="CreateScope"/> for a single export call. Called from
        /// <see cref="ScopeWithConnection.Dispose"/> so the ODBC handle is not leaked.
        /// <para>
        /// The stored <c>HDBC</c> handle from <c>SetDbHandle</c> is explicitly NOT disposed here —
        /// PowerBuilder owns the lifecycle of that handle.
        /// </para>
        /// </summary>
        private static void CloseConexao(MultiConexaoSybase conexao)
        {
            if (conexao is null) return;
            try
            {
                // IsConexaoAberta() guards against calling Desconectar() on a connection
                // that is not open.
                if (conexao.IsConexaoAberta())
                {
                    // Only factory-created connections reach here; null owned connections are
                    // filtered out in ScopeWithConnection.Dispose.
                    conexao.Desconectar();
                }
            }
            catch (Exception ex)
            {
                // Best-effort: log and suppress so we never mask the original export exception.
                Serilog.Log.Warning(ex, "ContainerFactory: falha ao desconectar a conexão criada pela fábrica no dispose do scope.");
            }
        }

        internal static void Reset()
        {
            _storedConexao = null;
            _storedHdbc = null;
            _configuredConnectionName = "Contabil";
            _dbUser = string.Empty;
            _dbPassword = string.Empty;
            _proxyConfig = new ProxyConfig { Enabled = false };
            // Restores the real closer in case a test replaced it with a spy.
            ConnectionCloser = CloseConexao;
            // Reset restores the same state as the static constructor, so tests start from
            // defaults.
            _provider = CreateLazy();
        }

        private static Lazy<IServiceProvider> CreateLazy() => new(() =>
        {
            var sc = new ServiceCollection();
            sc.AddInvoiceEvents();
            return sc.BuildServiceProvider();
        }, isThreadSafe: true);

        static ContainerFactory()
        {
            _provider = CreateLazy();
            _configuredConnectionName = "Contabil";
            _dbUser = string.Empty;
            _dbPassword = string.Empty;
            _proxyConfig = new ProxyConfig { Enabled = false };
            // Must be set here because ScopeWithConnection.Dispose invokes it without a null
            // check.
            ConnectionCloser = CloseConexao;
        }

        /// <summary>
        /// A disposable scope that also disposes the factory-created <see cref="MultiConexaoSybase"/>
        /// when it wraps a connection on demand (i.e. PowerBuilder did <em>not</em> hand one in via
        /// <c>Initialize</c> or <c>SetDbHandle</c>). Pass <c>null</c> as <paramref name="ownedConexao"/>
        /// to skip the connection-close step.
        /// </summary>
        private sealed class ScopeWithConnection : IServiceScope
        {
            private readonly IServiceScope _inner;
            private readonly MultiConexaoSybase _ownedConexao; // null = caller owns the connection

            public ScopeWithConnection(IServiceScope inner, MultiConexaoSybase ownedConexao)
            {
                _inner = inner;
                _ownedConexao = ownedConexao;
            }

            public IServiceProvider ServiceProvider => _inner.ServiceProvider;

            public void Dispose()
            {
                // Inner scope is disposed first so scoped services using the connection are
                // released before it is closed.
                _inner.Dispose();
                // Close the factory-created connection so the ODBC handle is not leaked.
                // Uses ConnectionCloser so tests can replace the delegate without hitting real I/O.
                if (_ownedConexao is not null)
                {
                    // If the closer throws (e.g. a test spy), the exception escapes Dispose;
                    // CloseConexao itself logs and suppresses.
                    ConnectionCloser.Invoke(_ownedConexao);
                }
            }
        }
    }
}
