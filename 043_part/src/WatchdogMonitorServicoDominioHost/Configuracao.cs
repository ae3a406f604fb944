using Microsoft.Win32;

namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// A whole-number setting of the monitors, kept in the registry (MonitorLicitaNet's cycle
    /// interval). Written from its caller, with the rules the service's other registry settings
    /// follow (src/꽒/ConfiguracaoCargaInicialRotinas.cs): the value under HKLM\section; absent, blank or not a number gives the
    /// default, and a number below the minimum is raised to it.
    /// </summary>
    public static class Configuracao
    {
        public static int LerInteiro(int padrao, string secao, string chave, int minimo)
        {
            string texto;
            using (RegistryKey registro = Registry.LocalMachine.OpenSubKey(secao))
            {
                texto = registro?.GetValue(chave)?.ToString();
            }
            int valor;
            if (string.IsNullOrWhiteSpace(texto) || !int.TryParse(texto.Trim(), out valor))
            {
                return padrao;
            }
            return valor >= minimo ? valor : minimo;
        }
    }
}
