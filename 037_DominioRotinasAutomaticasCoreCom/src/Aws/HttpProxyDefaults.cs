using System.Net;

namespace Dominio.RotinasAutomaticas.Core.Common.Aws;

/// <summary>
/// Proxy HTTP default do processo, montado a partir do <see cref="ProxyOptions"/>,
/// pra que todo HTTP do processo atravesse a mesma borda.
/// </summary>
public static class HttpProxyDefaults
{
    /// <summary>
    /// Destinos que NUNCA passam pelo proxy: o IMDS e loopback.
    /// </summary>
    private static readonly string[] BypassHosts = ["169.254.169.254", "localhost", "127.0.0.1", "::1"];

    /// <summary>
    /// Configura o proxy HTTP padrão do processo a partir do <see cref="ProxyOptions"/>.
    /// Quando <c>EnableProxy = false</c>, mantém o proxy do sistema, mas ainda assim
    /// pula o proxy para destinos do <see cref="BypassHosts"/>.
    /// </summary>
    public static void Configurar(ProxyOptions proxy)
    {
        // Replaces the process-wide default used by HttpClient instances without an explicit
        // proxy; call before creating such clients.
        HttpClient.DefaultProxy = new ImdsBypassProxy(MontarProxyInterno(proxy), BypassHosts);
    }

    private static IWebProxy MontarProxyInterno(ProxyOptions proxy)
    {
        if (proxy.EnableProxy && !string.IsNullOrWhiteSpace(proxy.ProxyAddress))
        {
            // The address is a host name without scheme; the port is appended as given, so port 0
            // yields ":0".
            return new WebProxy($"http://{proxy.ProxyAddress}:{proxy.ProxyPort}")
            {
                Credentials = string.IsNullOrEmpty(proxy.ProxyUser)
                    ? CredentialCache.DefaultNetworkCredentials
                    : new NetworkCredential(proxy.ProxyUser, proxy.ProxyPassword)
            };
        }

        // With the proxy disabled the system proxy is still wrapped, so bypass hosts skip it as
        // well.
        return WebRequest.GetSystemWebProxy();
    }

    /// <summary>
    /// Proxy que honra a lista de bypass independente do proxy interno
    /// (<see cref="ProxyOptions"/> ou proxy do sistema).
    /// </summary>
    public sealed class ImdsBypassProxy : IWebProxy
    {
        private readonly IWebProxy _inner;
        private readonly HashSet<string> _bypass;

        public ImdsBypassProxy(IWebProxy inner, IEnumerable<string> bypassHosts)
        {
            _inner = inner;
            _bypass = new HashSet<string>(bypassHosts, StringComparer.OrdinalIgnoreCase);
        }

        public ICredentials? Credentials
        {
            get => _inner.Credentials;
            set => _inner.Credentials = value;
        }

        public Uri? GetProxy(Uri destination)
        {
            ArgumentNullException.ThrowIfNull(destination);
            return IsBypassed(destination) ? null : _inner.GetProxy(destination);
        }

        public bool IsBypassed(Uri host)
        {
            ArgumentNullException.ThrowIfNull(host);
            // Matching is by exact host name only: other loopback forms or ports are not covered,
            // and ports are ignored.
            if (_bypass.Contains(host.Host))
            {
                return true;
            }

            return _inner.IsBypassed(host);
        }
    }
}
