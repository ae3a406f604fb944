using Microsoft.Win32;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Base of the checkers that ask the web page's service for data and keep the answer
    /// (EmailChecker). Written from its subclass: the method and version asked for, the user agent
    /// the request goes with, whether the checker is active, and the last answer (_registryDTO).
    /// initialize opens the checker's registry key and reads the answer stored there, by the
    /// subclass's openRegistry and readRegistryDTO; fazerWebRequest asks the service again.
    /// </summary>
    public abstract class RegistryBase
    {
        protected string _paginaWebDranenex_metodo;
        protected string _paginaWebDranenex_versao;
        protected bool _isActive;
        protected string _userAgent;
        protected RegistryDTO _registryDTO;
        protected RegistryKey _registryKey;

        protected abstract RegistryKey openRegistry();

        protected abstract RegistryDTO readRegistryDTO();

        public abstract bool fazerWebRequest();

        protected void initialize()
        {
            this._registryKey = this.openRegistry();
            this._registryDTO = this.readRegistryDTO();
        }
    }
}
