/*
 * Reads and writes the agent's settings in the local machine registry and manages a Windows Run
 * entry for the executable. of_set_AgentRegistry is the main write path. It copies seven settings
 * from an ApplicationDataDefault into a freshly recreated agent key. It then sets the service
 * start mode through ControlServiceDominio and adds or removes the Run entry, depending on whether
 * the automatic-service flag is "1". Finally it copies the connection name into the service key.
 * of_get_AgentRegistryfield and of_get_ListODBC read values and return "" or null where other code
 * would throw, and the public fields hold values without any logic of their own in this class.
 */
using System;
using System.Windows.Forms;

namespace atendimento
{
    class ControlRegedit
    {
        #region Global Variable
        public string StartVersion = "8.1A-15";

        public string ConnectionName = "";
        public string AutomatizedService = "";
        public string ProxyEnable = "";
        public string ProxyAddress = "";
        public string ProxyPort = "";
        public string ProxyUser = "";
        public string ProxyPass = "";

        public string DBuser = "USER_DORLEVEX";
        public string DBpass = "<DB_PASSWORD>";

        public string isNomeConexao = "";
        public string isCaminhoLog = "";

        /// <summary>
        /// Registry paths under HKEY_LOCAL_MACHINE. PathAgent holds the agent's own settings,
        /// PathService holds the service's settings (its conexao value is overwritten on every
        /// save), and PathODBC lists the system ODBC data sources as value names.
        /// </summary>
        private string PathAgent = @"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex";
        private string PathService = @"SOFTWARE\Domínio Sistemas Ltda.\DorleVex";
        private string PathODBC = @"Software\ODBC\ODBC.INI\ODBC Data Sources";

        public bool ibDataCenter;
        public bool ibIniciarAutomaticamente;
        public bool ibLogFisico;
        #endregion

        #region Methods
        /// <summary>
        /// Writes the running executable's path, wrapped in quotes so a path with spaces stays one
        /// command, under the machine-wide Run key so Windows launches it at logon. Writing to
        /// HKEY_LOCAL_MACHINE needs administrative rights, and any exception propagates to the
        /// caller; repeated calls overwrite the same value name.
        /// </summary>
        public void of_includeOnStartUp()
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                key.SetValue("Agente de Comunicação com o Domínio Atendimento", "\"" + Application.ExecutablePath + "\"");
            }
        }

        /// <summary>
        /// Deletes the Run value that of_includeOnStartUp writes; the false argument makes a
        /// missing value a no-op instead of an error.
        /// </summary>
        public void of_removeOnStartUp()
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                key.DeleteValue("Agente de Comunicação com o Domínio Atendimento", false);
            }
        }

        /// <summary>
        /// Returns the names of the values under the ODBC Data Sources key, one per data source
        /// name, or null when the key cannot be opened or read, so callers must handle null.
        /// </summary>
        public string[] of_get_ListODBC()
        {
            string[] array = null;
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(this.PathODBC);
                array = key.GetValueNames();
            }
            catch (Exception ex)
            {
                Console.WriteLine("of_get_ListODBC: " +ex.Message);
            }

            return array;
        }

        /// <summary>
        /// Returns "" when the MSXML 6 class key is registered; otherwise returns the bitness of
        /// the current process as "32" or "64". For a missing key OpenSubKey returns null, ToString
        /// then throws, the empty catch swallows it and text stays "error". IntPtr.Size is 4 or 8
        /// bytes, which gives 32 or 64.
        /// </summary>
        public string of_verifyMSXML6Exists()
        {
            string text = "error";

            int appOsBits = IntPtr.Size * 8;

            try
            {
                text = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Msxml2.DOMDocument.6.0").ToString();
            }
            catch { }

            if (text == "error")
            {
                switch (appOsBits)
                {
                    case 32:

                        text = "32";
                        break;
                    case 64:

                        text = "64";
                        break;
                }
            }
            else
            {
                return "";
            }

            return text;
        }

        /// <summary>
        /// Saves the settings from aoAppDominio and applies their side effects. It returns false if
        /// any step throws, and any steps already done stay applied.
        /// </summary>
        public bool of_set_AgentRegistry(ApplicationDataDefault aoAppDominio, ControlServiceDominio aoService)
        {
            bool retorno = true;

            string vsconnectionName = "";
            string vsautoService = "";
            string vsproxyActive = "";
            string vsproxyAddress = "";
            string vsproxyPort = "";
            string vsproxyUser = "";
            string vsproxyPass = "";

            //---------- capurar dados das variáveis do objeto --------------
            vsconnectionName = aoAppDominio.ConnectionName;
            vsautoService = aoAppDominio.AutomaticServiceStart;
            vsproxyActive = aoAppDominio.ProxyActive;
            vsproxyAddress = aoAppDominio.ProxyAddress;
            vsproxyPort = aoAppDominio.ProxyPort;
            vsproxyUser = aoAppDominio.ProxyUser;
            vsproxyPass = aoAppDominio.ProxyPass;
            try
            {
                // Deleting and recreating the key drops any value not written below, so after a
                // successful save the agent key holds exactly these seven values. With false,
                // DeleteSubKey ignores a missing key but still fails if the key has subkeys.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(PathAgent, false);

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(PathAgent);

                key.SetValue("NomeConexao", vsconnectionName);
                key.SetValue("ServicoAutomatizado", vsautoService);
                key.SetValue("ProxyHabilitado", vsproxyActive);
                key.SetValue("ProxyEndereco", vsproxyAddress);
                key.SetValue("ProxyPorta", vsproxyPort);
                key.SetValue("ProxyUsuario", vsproxyUser);
                key.SetValue("ProxySenha", vsproxyPass);

                //-------- verifica se o serviço estará ativo para início junto com o Windows -------
                if (vsautoService == "1")
                {
                    // Only the exact string "1" counts as enabled; any other value, including ""
                    // or "true", sets Manual start and removes the Run entry.
                    aoService.of_set_startType(true);
                    of_includeOnStartUp();//-------- inclui aplicacao no StartUp do Windows -------
                }
                else
                {
                    aoService.of_set_startType(false);
                    of_removeOnStartUp();//-------- remove aplicacao no StartUp do Windows -------
                }

                //---------- Regedit do serviço de repasse de dados
                Microsoft.Win32.RegistryKey keyServ = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PathService, true);
                // Keeps the service's connection name in step with the agent's. If PathService
                // does not exist, OpenSubKey returns null and the resulting exception makes the
                // method return false, after the agent key has already been rewritten.
                keyServ.SetValue("conexao", vsconnectionName); //--------- atualiza conexao no serviço repasse de dados --------------
            }
            catch (Exception ex)
            {
                Console.WriteLine("of_set_AgentRegistry:" + ex.Message);
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Returns the named value from the agent key as a string. An absent value gives null. A
        /// missing key (null dereference) or a non-string value such as a DWORD (failed cast)
        /// throws into the empty catch and gives "".
        /// </summary>
        public string of_get_AgentRegistryfield(string asField)
        {
            string retorno = "";

            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PathAgent);
                retorno = (string)key.GetValue(asField);
            }
            catch 
            { }

            return retorno;
        }

        public string of_get_ServiceRegistryfield(string asField)
        {
            string retorno = "";

            return retorno;
        }
        #endregion
    }
}
