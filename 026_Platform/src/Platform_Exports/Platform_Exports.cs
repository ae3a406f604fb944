/*
 * Static entry points that forward to the Platform classes. Each call creates a fresh Windows,
 * NETPlatform or Ethernet instance, so no state survives between calls except the static
 * Error.LastError. getLastError exposes that value; only the forwarded process check and command
 * run set it, and it is never cleared, so after a later success it may still hold an older
 * message. Return values and sentinels pass through unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Management;
namespace Platform_Exports
{
    /// <summary>
    /// Definição da DLL
    /// </summary>
    public class InterfaceDLL
    {

        /// <summary>
        /// Encontra se um processo é executado na máquina passado como parametro
        /// </summary>
        /// <param name="as_nome_processo"> </param>
        /// <returns></returns>
        #region Windows
        public static bool processoRodando(System.String as_nome_processo)
        {
            var win = new Platform.Windows();
            return win.processoRodando(as_nome_processo);
        }
        public static System.String getLastError()
        {
            // Null until a forwarded process check or command run fails for the first time.
            return Platform.Error.LastError;
        }
        public static int executarComando(System.String asComando, System.String asParametros)
        {
            var win = new Platform.Windows();

            return win.executarComando(asComando, asParametros);
        }
        public static bool versaoWindowsPermiteTLS1_2()
        {
            var win = new Platform.Windows();
            return win.versaoWindowsPermiteTLS1_2();
        }
        #endregion

        #region NETPlatform
        public static bool versaoNETPermiteTLS1_2()
        {
            var win = new Platform.NETPlatform();
            return win.versaoNETPermiteTLS1_2();
        }
        #endregion

        #region Mac Adress NIC
        /// <summary>
        /// Forwards to Windows rather than Ethernet, although it sits among the adapter methods.
        /// </summary>
        public static bool permiteUsoNetBios()
        {
            return new Platform.Windows().permiteUsoNetBios();
        }
        public static int GetCountNIC()
        {
            return new Platform.Ethernet().GetCountNIC();
        }
        public static string GetIndexMacAdress(int aiIndex)
        {
            return new Platform.Ethernet().GetIndexMacAdress(aiIndex);
        }
        public static string GetMacAddress()
        {
            return new Platform.Ethernet().GetMacAddress();
        }
        /// <summary>
        /// Returns the estimated boot time as culture-formatted text, not as a date value.
        /// </summary>
        public static string getLastInicializationWindows()
        {
            return new Platform.Windows().getLastInicializationWindows();
        }
        public static string GetMachineNameFromIPAddress(string ipAdress)
        {
            return new Platform.Ethernet().GetMachineNameFromIPAddress(ipAdress);
        }
        public static string GetIPAddressFromMachineName(string machinename)
        {
            return new Platform.Ethernet().GetIPAddressFromMachineName(machinename);
        }
        public static Boolean ValidateIP(string ipAddress)
        {
            return new Platform.Ethernet().ValidateIP(ipAddress);
        }

        #endregion

    }

    public class Platform_Exports
    {
    }
}
