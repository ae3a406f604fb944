namespace Cadastro {

    using Microsoft.Win32;
    using System.Text.RegularExpressions;

    internal static class DriverBancoCadastro
    {
        private const int PortaPadrao = 2638;

        // Caminhos do registro com as fontes de dados ODBC; lidos no usuário
        // e, se ausentes, no computador.
        private static readonly string[] CaminhosOdbc = { Recursos.Textos.CaminhoOdbcIni(), Recursos.Textos.CaminhoOdbcIniAlternativo() };

        /// <summary>
        /// Resolve o host e a porta do servidor a partir da fonte de dados ODBC
        /// registrada com o nome informado.
        /// Retorna host vazio e porta 0 se nada for encontrado.
        /// </summary>
        internal static (string host, int porta) ResolverServidor(string dsn) {
            if (string.IsNullOrWhiteSpace(dsn)) {
                return (Recursos.Textos.Vazio(), 0);
            }

            try {
                // The current user is checked before the machine, and each registry path in order.
                // The first existing key wins even if its values are empty, and the search stops
                // there.
                foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine }) {
                    foreach (string caminho in CaminhosOdbc) {
                        using (RegistryKey chave = root.OpenSubKey(caminho + dsn)) {
                            if (chave == null) continue;

                            // When the found key has no usable server value, the result is an
                            // empty host and port 0, not a lookup in the next location.
                            return ResolverServidor(
                                chave.GetValue(Recursos.Textos.ValorServidor()) as string,
                                chave.GetValue(Recursos.Textos.ValorNomeServidor()) as string);
                        }
                    }
                }
            } catch {
                // Sem acesso ao registro: o chamador trata como vazio + 0.
            }

            return (Recursos.Textos.Vazio(), 0);
        }

        /// <summary>
        /// Decide o host/porta a partir dos valores de uma fonte de dados ODBC:
        /// primeiro o endereço do servidor, depois o nome do servidor.
        /// Sem porta explícita, usa a do endereço e, na falta dela, a porta
        /// padrão (2638).
        /// </summary>
        internal static (string host, int porta) ResolverServidor(string servidor, string nomeServidor) {
            string host = null;
            int portaExplicita = 0;
            int portaHost = 0;

            if (!string.IsNullOrWhiteSpace(servidor)) {
                Match correspondenciaHost = Regex.Match(servidor, Recursos.Textos.PadraoHost(), RegexOptions.IgnoreCase);
                if (correspondenciaHost.Success) {
                    // A host taken from the address may bring its own "host:port" port. It is used
                    // only when no explicit port pattern matches.
                    var partes = SepararHostPorta(correspondenciaHost.Groups[1].Value);
                    host = partes.host;
                    portaHost      = partes.porta;
                }

                Match correspondenciaPorta = Regex.Match(servidor, Recursos.Textos.PadraoPorta(), RegexOptions.IgnoreCase);
                if (correspondenciaPorta.Success) {
                    int.TryParse(correspondenciaPorta.Groups[1].Value, out portaExplicita);
                }
            }

            // The server name is consulted only when the address produced no host.
            if (string.IsNullOrEmpty(host) && !string.IsNullOrWhiteSpace(nomeServidor)) {
                var partes = SepararHostPorta(nomeServidor.Trim());
                host = partes.host;
                portaHost      = partes.porta;
            }

            if (string.IsNullOrEmpty(host)) {
                return (Recursos.Textos.Vazio(), 0);
            }

            if (portaExplicita <= 0) {
                portaExplicita = portaHost;
            }

            // The order of precedence is explicit port, then the host's port, then 2638. For
            // example, a host "srv:3000" with no explicit port gives ("srv", 3000).
            return (host, portaExplicita > 0 ? portaExplicita : PortaPadrao);
        }

        private static (string host, int porta) SepararHostPorta(string value) {
            // Only a single colon is treated as a port separator. A value with several colons,
            // such as an IPv6 address, is kept whole with port 0.
            string[] parts = value.Split(':');
            int port;
            if (parts.Length == 2 && int.TryParse(parts[1], out port)) {
                return (parts[0], port);
            }
            return (value, 0);
        }
    }
}
