/*
 * Finds an ODBC data source by name in the registry and derives a host and port from it. The
 * registry roots and paths are tried in order, and the first key found is parsed: its connection
 * text first, then its server value as a fallback. A blank name, no key, no host or any registry
 * error yields a fixed default host with port zero, which turns the pre-flight off.
 */
namespace ConfiguracaoOdbc {
    internal static class DsnOdbc {
        private const int PortaPadrao = 2638;
        private static readonly string[] ChavesRegistro = { a.gv.꼰꽤(), a.gv.꼰꾂() };

        internal static (string Host, int Porta) LerDsn(string nomeDsn) {
            if (System.String.IsNullOrWhiteSpace(nomeDsn)) {
                return (a.gv.꽵(), 0);
            }

            try {
                // CurrentUser is searched before LocalMachine, and the first existing key returns
                // at once even if it yields no host.
                foreach (Microsoft.Win32.RegistryKey raiz in new[] { Microsoft.Win32.Registry.CurrentUser, Microsoft.Win32.Registry.LocalMachine }) {
                    foreach (System.String caminho in ChavesRegistro) {
                        using (Microsoft.Win32.RegistryKey chave = raiz.OpenSubKey(caminho + nomeDsn)) {
                            if (chave == null) {
                                continue;
                            }

                            return ExtrairHostPorta(chave.GetValue(a.gv.꼰꾊()) as System.String, chave.GetValue(a.gv.꼰꽟()) as System.String);
                        }
                    }
                }
            } catch {
            }

            return (a.gv.꽵(), 0);
        }

        /// <summary>
        /// Precedence is an explicit port match, then a port embedded in the host, then 2638. With
        /// no text, server "srv:5000" gives (srv, 5000), while server "srv" gives (srv, 2638).
        /// </summary>
        internal static (string Host, int Porta) ExtrairHostPorta(string textoConexao, string servidorPadrao) {
            string host = null;
            int porta = 0;
            int portaServidor = 0;

            if (!System.String.IsNullOrWhiteSpace(textoConexao)) {
                System.Text.RegularExpressions.Match host1 = System.Text.RegularExpressions.Regex.Match(
                    textoConexao,
                    a.gv.꼰꽌(),
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase
                );

                if (host1.Success) {
                    (host, portaServidor) = SepararHostPorta(host1.Groups[1].Value);
                }

                System.Text.RegularExpressions.Match port = System.Text.RegularExpressions.Regex.Match(
                    textoConexao,
                    a.gv.꼰꼫(),
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase
                );

                if (port.Success) {
                    System.Int32.TryParse(port.Groups[1].Value, out porta);
                }
            }

            if (System.String.IsNullOrEmpty(host) && !System.String.IsNullOrWhiteSpace(servidorPadrao)) {
                (host, portaServidor) = SepararHostPorta(servidorPadrao.Trim());
            }

            if (System.String.IsNullOrEmpty(host)) {
                return (a.gv.꽵(), 0);
            }

            if (porta <= 0) {
                porta = portaServidor;
            }

            return (host, porta > 0 ? porta : PortaPadrao);
        }

        private static (string Host, int Porta) SepararHostPorta(string valor) {
            string[] partes = valor.Split(':');
            // Splits only on exactly one colon followed by a number, so "a:b:c" or "srv:x" stays
            // whole with port zero.
            return partes.Length == 2 && System.Int32.TryParse(partes[1], out System.Int32 numero) ? (partes[0], numero) : (valor, 0);
        }
    }
}
