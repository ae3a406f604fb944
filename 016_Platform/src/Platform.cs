/*
 * Queries the local machine for active Ethernet MAC addresses, DNS names, the installed .NET
 * Framework 4.x release, the Windows version and service pack, boot time and running processes,
 * and it can run external commands. Apart from the static Error.LastError, no class keeps any
 * state. The Ethernet members all parse one semicolon-joined MAC string that is rebuilt on every
 * call. NETPlatform and Windows turn raw readings into the ordered enums declared here, then
 * compare enum values to decide TLS 1.2 and NetBIOS support. Failures are caught and mapped to
 * sentinel returns such as -1, 0 or an empty string.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Platform
{
    /// <summary>
    /// Enumeração que indica as version do plataform NET instalado no Windows.
    /// </summary>
    public enum NETPlatformTypes
    {
        /// <summary>
        /// Representa a inexistencia de um versão do NET4.
        /// </summary>
        NETFrameWORKNaoInstalado = 0,

        /// <summary>
        /// Values are matched against the Release number read from the registry. They rise with
        /// each listed release, so later code can decide support with a plain numeric comparison.
        /// </summary>
        NETFrameWORK45 = 378389,
        NETFrameWORK451_Windows81 = 378675,
        NETFrameWORK451 = 378758,
        NETFrameWORK452 = 379893,
        NETFrameWORK46_Windows10 = 393295,
        NETFrameWORK46 = 393297,
        NETFrameWORK461_Windows10 = 394254,
        NETFrameWORK461 = 394271,
        NETFrameWORK462_Windows10 = 394802,
        NETFrameWORK462 = 394806,
        NETFrameWORK47_Windows10 = 460798,
        NETFrameWORK47 = 460805,
        NETFrameWORK471_Windows10 = 461308,
        NETFrameWORK471 = 461310,
        NETFrameWORK472_Windows10 = 461808,
        NETFrameWORK472 = 461814
    }

    /// <summary>
    /// Enumeração que indica as versões Windows.
    /// </summary>
    public enum WindowsVersionType
    {
        /// <summary>
        /// Representa uma Versão Inválida.
        /// </summary>
        WindowsInvalido,

        /// <summary>
        /// Members are declared oldest to newest, so their implicit values let callers test "this
        /// version or later" with &gt; and &lt;. WindowsInvalido is 0, Windows95 is 1, and so on up
        /// to Windows10 at 12.
        /// </summary>
        Windows95,
        Windows98,
        WindowsME,
        WindowsNT4,
        Windows2000,
        WindowsXP,
        Windows2003,
        WindowsVista_2008,
        Windows7_2008R2,
        Windows8,
        Windows8_1,
        Windows10,
    }

    public static class Error
    {
        /// <summary>
        /// Holds the message of the most recent exception caught by processoRodando or
        /// executarComando. It is process-wide, is overwritten on each failure and is never
        /// cleared, so it may describe an older call.
        /// </summary>
        public static String LastError { get; set; }
    }

    public class Ethernet
    {
        /// <summary>
        /// Counts active Ethernet adapters by splitting the joined MAC string. For example,
        /// "001A2B3C4D5E;00AABBCCDDEE" gives 2. No active adapter (an empty string) or any failure
        /// gives -1 rather than 0.
        /// </summary>
        public Int32 GetCountNIC()
        {
            Int32 retorno = -1;
            try
            {
                String macAdresses = this.GetMacAddressConcactenados();
                if (!String.IsNullOrEmpty(macAdresses))
                {
                    retorno = macAdresses.Split(';').Length;
                }
                else
                {
                    retorno = -1;
                }
            }
            catch (Exception ex)
            {
                retorno = -1;
            }
            return retorno;
        }

        public String GetIndexMacAdress(Int32 aiIndex)
        {
            String retorno = "";
            try
            {
                String macAdresses = this.GetMacAddressConcactenados();

                if (!String.IsNullOrEmpty(macAdresses))
                {
                    String[] macs = macAdresses.Split(';');
                    // The index must be in 0..Length-1, and a larger index returns "". A negative
                    // index passes this test but throws when used to index the array, and the
                    // catch also turns that into "".
                    if (macs.Length >= aiIndex + 1)
                    {
                        retorno = macs[aiIndex];
                    }
                    else
                    {
                        retorno = "";
                    }
                }
            }
            catch
            {
                retorno = "";
            }
            return retorno;
        }

        /// <summary>
        /// Returns the first active Ethernet adapter's MAC in the order the adapters are
        /// enumerated, or "" when no adapter is up.
        /// </summary>
        public String GetMacAddress()
        {
            String retorno = "";
            try
            {
                String macAdresses = this.GetMacAddressConcactenados();

                if (!String.IsNullOrEmpty(macAdresses))
                {
                    String[] macs = macAdresses.Split(';');
                    if (macs.Length >= 1)
                    {
                        retorno = macs[0];
                    }
                    else
                    {
                        retorno = "";
                    }
                }
            }
            catch
            {
                retorno = "";
            }
            return retorno;
        }

        /// <summary>
        /// Builds the string that the public MAC methods parse. Each adapter that is Ethernet and
        /// operationally Up contributes its PhysicalAddress as uppercase hex without separators,
        /// joined by ';' in enumeration order. Wireless, loopback and down adapters are skipped,
        /// and any exception discards the partial result and returns "".
        /// </summary>
        private String GetMacAddressConcactenados()
        {
            string retorno = "";
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                        adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        // The first address is added without a separator, so the result never
                        // starts with ';'.
                        if (String.IsNullOrEmpty(retorno))
                        {
                            retorno += adapter.GetPhysicalAddress()?.ToString();
                        }
                        else
                        {
                            retorno += ";" + adapter.GetPhysicalAddress()?.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retorno = "";
            }
            return retorno;
        }

        public String GetMachineNameFromIPAddress(String ipAdress)
        {
            String retorno;

            try
            {
                // Dns.GetHostEntry does a reverse lookup when given an address string and a
                // forward lookup when given a name. Any resolution failure returns "".
                retorno = Dns.GetHostEntry(ipAdress).HostName;
            }
            catch(Exception ex)
            {
                return "";
            }
            return retorno;
        }

        public String GetIPAddressFromMachineName(String machinename)
        {
            String retorno = string.Empty;
            try
            {
                // The loop keeps overwriting retorno, so with several IPv4 addresses the last one
                // in AddressList is returned. A host with only IPv6 addresses yields "".
                foreach (IPAddress _IPAddress in Dns.GetHostEntry(machinename).AddressList)
                {
                    if (_IPAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        retorno = _IPAddress.ToString();
                    }
                }
                return retorno.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Checks syntax only, through IPAddress.TryParse. IPv6 text and shortened IPv4 forms such
        /// as "10.1" are accepted too, and null returns false.
        /// </summary>
        public Boolean ValidateIP(String ipAddress)
        {
            IPAddress address;
            var isValidIp = IPAddress.TryParse(ipAddress, out address);
            return isValidIp;
        }
    }



    public class NETPlatform
    {
        /// <summary>
        /// Reads the Release value under HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full as
        /// an integer, or returns 0 when the value is absent. OpenSubKey returns null for a missing
        /// key, so the next call in the chain throws. The catch then also yields 0, as it does for
        /// a Release that does not parse.
        /// </summary>
        public Int32 getVersaoNET4Registro()
        {
            Int32 versao = Convert.ToInt32(NETPlatformTypes.NETFrameWORKNaoInstalado);
            try
            {
                using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Microsoft").OpenSubKey("NET Framework Setup").OpenSubKey("NDP").OpenSubKey("v4").OpenSubKey("Full"))
                {
                    if ((ndpKey != null) && (ndpKey.GetValue("Release") != null))
                    {
                        versao = Int32.Parse(ndpKey.GetValue("Release").ToString());
                    }
                }
            }
            catch (Exception e)
            {
                versao = 0;
            }
            return versao;
        }


        /// <summary>
        /// Casts the raw Release straight to the enum. An exact match gets a named member, and any
        /// other number stays an unnamed enum value that still compares numerically.
        /// </summary>
        public NETPlatformTypes getVersaoNET4Instalado()
        {
            return (NETPlatformTypes)getVersaoNET4Registro();
        }


        public Boolean versaoNETPermiteTLS1_2()
        {
            Boolean retorno = false;
            NETPlatformTypes versao = getVersaoNET4Instalado();
            // Compares the ordered Release values numerically, and 379893 (4.5.2) or above gives
            // true. So 378758 (4.5.1) gives false, 394802 gives true, and 0 for no 4.x install
            // gives false.
            if ((Int32)versao >= (Int32)NETPlatformTypes.NETFrameWORK452)
            {
                retorno = true;
            }
            else
            {
                retorno = false;
            }
            return retorno;
        }
    }

    public class Platform
    {
        public Platform()
        {
        }
    }

    public class Windows
    {
        /// <summary>
        /// Native tick count used by getLastInicializationWindows. The 64-bit form does not wrap
        /// after about 49.7 days, as the 32-bit one does.
        /// </summary>
        [DllImport("kernel32")]
        private static extern UInt64 GetTickCount64();

        public Boolean processoRodando(String as_nome_processo)
        {
            bool bExcutando = false;

            try
            {
                // The name is matched without the .exe extension, and finding at least one process
                // makes the result true.
                Process[] processlist = Process.GetProcessesByName(as_nome_processo);

                for (int i = 0; i < processlist.Length; i++)
                {
                    Process theprocess = processlist[i];
                    bExcutando = true;
                    break;
                }

                return bExcutando;
            }
            catch (Exception ex)
            {
                bExcutando = false;
                Error.LastError = ex.Message;
                return bExcutando;
            }
        }

        public Int32 executarComando(String asComando, String asParametros)
        {
            int iExitCode = -1;
            try
            {
                Process windowsProcess = new Process();

                windowsProcess.StartInfo.FileName = asComando;
                windowsProcess.StartInfo.Arguments = asParametros;
                // UseShellExecute lets the shell resolve asComando, so it can be a program on the
                // path or a document opened by its associated application.
                windowsProcess.StartInfo.UseShellExecute = true;
                windowsProcess.StartInfo.CreateNoWindow = true;
                windowsProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // Start can return false when no new process is started. iExitCode then stays -1,
                // as it also does when an exception is caught, so -1 cannot be told apart from a
                // real exit code of -1.
                if (windowsProcess.Start())
                {
                    // Blocks the calling thread until the process ends, with no timeout.
                    windowsProcess.WaitForExit();
                    iExitCode = windowsProcess.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Error.LastError = ex.Message;
            }
            return iExitCode;
        }

        /// <summary>
        /// Função para recupera a versão do Windows.
        /// </summary>
        /// <returns> Enumeração que representa a versão do Windows.</returns>
        public WindowsVersionType getWindowsVersion()
        {
            var osInfo = Environment.OSVersion;
            var version = osInfo.Version;

            WindowsVersionType iVersao = WindowsVersionType.WindowsInvalido;
            // Only the versions listed in these switches are recognised. Any other platform or
            // Major/Minor pair, for example NT 6.4, leaves WindowsInvalido. NT with Major 10 maps
            // to Windows10 whatever its Minor.
            switch (osInfo.Platform)
            {
                case PlatformID.Win32Windows:
                    {
                        // This is a pre-NT version of Windows

                        if (version.Major == 4)
                        {
                            switch (version.Minor)
                            {
                                case 0:
                                    iVersao = WindowsVersionType.Windows95;
                                    break;

                                case 10:
                                    iVersao = WindowsVersionType.Windows98;
                                    break;

                                case 90:
                                    iVersao = WindowsVersionType.WindowsME;
                                    break;
                            }
                        }
                        break;
                    }

                case PlatformID.Win32NT:
                    switch (version.Major)
                    {
                        case 4:
                            iVersao = WindowsVersionType.WindowsNT4;
                            break;

                        case 5:
                            switch (version.Minor)
                            {
                                case 0:
                                    iVersao = WindowsVersionType.Windows2000;
                                    break;

                                case 1:
                                    iVersao = WindowsVersionType.WindowsXP;
                                    break;

                                case 2:
                                    iVersao = WindowsVersionType.Windows2003;
                                    break;
                            }
                            break;

                        case 6:
                            switch (version.Minor)
                            {
                                case 0:
                                    iVersao = WindowsVersionType.WindowsVista_2008;
                                    break;

                                case 1:
                                    iVersao = WindowsVersionType.Windows7_2008R2;
                                    break;

                                case 2:
                                    iVersao = WindowsVersionType.Windows8;
                                    break;

                                case 3:
                                    iVersao = WindowsVersionType.Windows8_1;
                                    break;
                            }
                            break;

                        case 10:
                            iVersao = WindowsVersionType.Windows10;
                            break;
                    }
                    break;
            }
            return iVersao;
        }
        /// <summary>
        /// Tornar o acesso ao recurso de Service Pack do Windowns
        /// </summary>
        public Int32 getServicePackWindows()
        {
            String strSPVersion;
            Int32 iRetorno = 0;
            // ServicePack is empty when no service pack is installed. Otherwise text such as
            // "Service Pack 2" is cut after the "Service Pack " prefix and parsed, giving 2.
            strSPVersion = System.Environment.OSVersion.ServicePack;
            if (strSPVersion.Equals(""))
            {
                iRetorno = 0;
            }
            else
            {
                strSPVersion = strSPVersion.Substring(strSPVersion.IndexOf("Service Pack ") + "Service Pack ".Length);
                iRetorno = Int32.Parse(strSPVersion);
            }
            return iRetorno;
        }

        public Boolean versaoWindowsPermiteTLS1_2()
        {
            Boolean retorno = false;
            WindowsVersionType versao = getWindowsVersion();

            if (versao != WindowsVersionType.WindowsInvalido)
            {
                // Relies on enum order. Vista and every earlier version return false, and Windows
                // 8 and later return true. Windows 7/2008 R2 returns true only with a service pack
                // above 0.
                if (versao > WindowsVersionType.WindowsVista_2008)
                {
                    if (versao > WindowsVersionType.Windows7_2008R2)
                    {
                        retorno = true;
                    }
                    else if (this.getServicePackWindows() > 0)
                    {
                        retorno = true;
                    }
                    else
                    {
                        retorno = false;
                    }
                }
                else
                {
                    retorno = false;
                }
            }
            else
            {
                retorno = false;
            }
            return retorno;
        }

        public String getLastInicializationWindows()
        {
            // GetTickCount64 gives milliseconds since boot, so subtracting it from the current
            // local time yields the boot moment. For example, 90,000,000 ms puts the boot 25 hours
            // before now. The result is formatted with the current culture.
            TimeSpan upTime = TimeSpan.FromMilliseconds(GetTickCount64());
            DateTime ultimoReinicio = DateTime.Now.Subtract(upTime);
            return ultimoReinicio.ToString();
        }

        /// <summary>
        /// Função para avaliar se o sistema tem acesso a recursos de rede NetBios.
        /// </summary>
        public Boolean permiteUsoNetBios()
        {
            // By enum order this is true for Windows 7/2008 R2, 8, 8.1 and 10. It is false for
            // Vista and earlier and for an unrecognised version.
            if (this.getWindowsVersion() > WindowsVersionType.WindowsVista_2008)
            {
                return true;
            }
            return false;
        }
    }
}
