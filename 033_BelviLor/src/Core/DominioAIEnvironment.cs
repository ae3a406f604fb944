/*
 * Reads AI-related settings from one registry subkey under HKEY_LOCAL_MACHINE and turns each into
 * a typed value. Each public method opens the subkey afresh, reads one named value and maps a
 * missing key, a missing value or any exception to a fixed default, so no registry failure reaches
 * the caller. Three flags are on only for the exact text "1"; logging is on unless the text is
 * exactly "0". No state is kept between calls.
 */
using Microsoft.Win32;
using System;

namespace BelviLor.Core
{
    internal static class DominioAIEnvironment
    {
        /// <summary>
        /// Because every method reopens this subkey on each call, edits to it are seen on the next
        /// call.
        /// </summary>
        private const string RegistryPath = @"SOFTWARE\Domínio Sistemas Ltda.\DorleVex\OnvioAI";
        private const string ConnectionStatusVisibilityValueName = "showConnectionStatusPill";
        private const string CustoAcumuladoValueName = "custoAcumuladoAI";
        private const string EscolherModeloValueName = "escolherModeloAI";
        private const string LogValueName = "logAI";
        private const string ModelApiUrlValueName = "modelApiUrlAI";
        private const string ApiUrlSuffix = "assistant.example/proxyapi";

        public static string ResolveApiBaseUrl()
        {
            // Trimming and lower-casing make a stored " Prod " match "prod" below.
            string environment = (LerEnvironmentDoRegistry() ?? string.Empty).Trim().ToLowerInvariant();

            if (string.IsNullOrEmpty(environment) || environment == "prod")
            {
                return "https://" + ApiUrlSuffix;
            }

            // Example: a stored "QA" becomes "qa", giving the scheme, then "qa.", then the suffix.
            return "https://" + environment + "." + ApiUrlSuffix;
        }

        public static bool ResolveShowConnectionStatusPill()
        {
            try
            {
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(RegistryPath);

                if (chave == null)
                {
                    return false;
                }

                object valor = chave.GetValue(ConnectionStatusVisibilityValueName);

                // After trimming, only the exact text "1" enables the flag, so a DWORD 1 (whose
                // ToString is "1") counts, while "true" or "01" give false.
                return valor != null &&
                       string.Equals(valor.ToString()?.Trim(), "1", StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        public static bool ResolveMostrarCustoAcumulado()
        {
            try
            {
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(RegistryPath);

                if (chave == null)
                {
                    return false;
                }

                // Uses the same exact-"1" rule as the connection-status flag.
                object valor = chave.GetValue(CustoAcumuladoValueName);

                return valor != null &&
                       string.Equals(valor.ToString()?.Trim(), "1", StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        public static bool ResolveEscolherModelo()
        {
            try
            {
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(RegistryPath);

                if (chave == null)
                {
                    return false;
                }

                object valor = chave.GetValue(EscolherModeloValueName);

                return valor != null &&
                       string.Equals(valor.ToString()?.Trim(), "1", StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        public static bool ResolveGravarLog()
        {
            try
            {
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(RegistryPath);

                // Unlike the other flags, this one defaults to true when the subkey, the value or
                // the read is unavailable.
                if (chave == null)
                {
                    return true;
                }

                object valor = chave.GetValue(LogValueName);

                if (valor == null)
                {
                    return true;
                }

                // Only the exact trimmed text "0" turns it off; "false" or a DWORD 2 still return
                // true.
                return !string.Equals(valor.ToString()?.Trim(), "0", StringComparison.Ordinal);
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Endereço da Model API usada pelo vínculo headless; null (endereço padrão do cliente) sem o valor.
        /// </summary>
        public static string ResolveModelApiUrl()
        {
            try
            {
                string valor = Registry.LocalMachine.OpenSubKey(RegistryPath)?.GetValue(ModelApiUrlValueName)?.ToString()?.Trim();
                // Whitespace-only text trims to empty and is returned as null, never as an empty
                // string.
                return string.IsNullOrEmpty(valor) ? null : valor;
            }
            catch
            {
                return null;
            }
        }

        private static string LerEnvironmentDoRegistry()
        {
            try
            {
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(RegistryPath);

                if (chave == null)
                {
                    return string.Empty;
                }

                object valor = chave.GetValue("environmentAI");
                // The text is returned untrimmed; ResolveApiBaseUrl does the normalising.
                return valor?.ToString() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
