using Microsoft.Win32;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// The registry root the checkers' keys are under (EmailChecker.openRegistry): the machine's
    /// hive, where the service keeps its settings (the rules of the service's registry settings,
    /// src/꽒/ConfiguracaoCargaInicialRotinas.cs). Written from its caller.
    /// </summary>
    public static class RegistryRoot
    {
        public static RegistryKey GetRegistry()
        {
            return Microsoft.Win32.Registry.LocalMachine;
        }
    }
}
