namespace TrayDorleVex
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// The server (host and port) of the database instance the tray probes, for the probe's
    /// pre-flight (DatabaseHealthMonitor.CreateProbe): the server value of the ODBC data source of
    /// that name, under the current user and then the machine ("host" or "host:port"). None found,
    /// or no access to the registry: empty host and port 0, which turns the pre-flight off. The
    /// registry path and value name are in TextosMonitor (not in the project).
    /// </summary>
    internal static class ServiceInstanceIdentity
    {
        public static ValueTuple<string, int> Resolve(string fonteDados)
        {
            if (string.IsNullOrWhiteSpace(fonteDados))
            {
                return new ValueTuple<string, int>(string.Empty, 0);
            }

            try
            {
                foreach (RegistryKey raiz in new[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    using (RegistryKey chave = raiz.OpenSubKey(TextosMonitor.CaminhoFontesDados() + fonteDados))
                    {
                        string servidor = chave == null ? null : chave.GetValue(TextosMonitor.ValorServidor()) as string;
                        if (!string.IsNullOrWhiteSpace(servidor))
                        {
                            return Separar(servidor.Trim());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return new ValueTuple<string, int>(string.Empty, 0);
        }

        private static ValueTuple<string, int> Separar(string servidor)
        {
            string[] partes = servidor.Split(':');
            int porta;
            if (partes.Length == 2 && int.TryParse(partes[1], out porta))
            {
                return new ValueTuple<string, int>(partes[0], porta);
            }

            return new ValueTuple<string, int>(servidor, 0);
        }
    }
}
