using System;
using Microsoft.Win32;

namespace Platform
{
    public class NETPlatform
    {
        /// <summary>
        /// Encontra a Versão NET 4 instalada na máquina via Registro fornece o menor release
        /// 4.5 e o menor Windows 8/Windows 2012
        /// WMI do windows  Get-ChildItem 'HKLM:\SOFTWARE\Microsoft\NET Framework Setup\NDP' -recurse | Where {$_.GetValue('Version')} | %{[PSCustomObject]@{Version=$_.GetValue('Version')}}
        /// powershell do Registry Get-ItemProperty "HKLM:SOFTWARE\Microsoft\Net Framework Setup\NDP\v4\Full" | Select-Object Version
        /// </summary>
        /// <returns>Numero do NET instalado</returns>
        public int getVersaoNET4Registro()
        {
            int version = 0;
            try
            {
                // Each OpenSubKey returns null for a missing key, so a missing intermediate key
                // throws and ends in the catch, returning 0.
                using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Microsoft").OpenSubKey("NET Framework Setup").OpenSubKey("NDP").OpenSubKey("v4").OpenSubKey("Full"))
                {
                    if (key != null)
                    {
                        // Release is the build number of .NET 4.x; its value lines up with
                        // NETPlatformTypes.
                        if (key.GetValue("Release") != null)
                            version = int.Parse(key.GetValue("Release").ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                version = 0;
            }
            return version;
        }

        /// <summary>
        /// Retorna Enum para versão do .NET instalada
        /// </summary>
        /// <returns></returns>
        public NETPlatformTypes getVersaoNET4Instalado()
        {
            // Any Release value not listed in the enum still casts, yielding an unnamed value that
            // only the numeric comparison handles.
            return (NETPlatformTypes)(this.getVersaoNET4Registro());
        }

        /// <summary>
        /// Caso versao NET maior ou igual a 4.5.2 retorna true pois esta é a minima versão que suporta TLS 1.2 
        /// </summary>
        /// <returns></returns>
        public bool versaoNETPermiteTLS1_2()
        {
            //Versão: Windows 8.1/Windows Server 2012 R2	4.5.1	3787503.4/10/2015
            //Versão: Todas as outras versões do SO	4.5.1	3787418.3/2/ 2015

            NETPlatformTypes np = this.getVersaoNET4Instalado();

            // Compares raw release numbers, so any newer release above 379893 also qualifies.
            if ((int)np >= (int)NETPlatformTypes.NETFrameWORK452)
                return true;
            else
                return false;
        }

    }
}

/* Referências :
 * 
 * https://blogs.msdn.microsoft.com/netfxsetup/2016/04/22/how-to-identify-the-installed-net-framework-versions-and-service-packs-brief-summary/
 * https://blogs.technet.microsoft.com/office365_support_blog/2016/06/20/support-for-tls-1-1-and-tls-1-2-in-office-365-apps/
 * http://www.mombu.com/microsoft/dotnet/t-enable-tls-1-1-and-1-2-for-an-http-web-request-1850157.html
 * https://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx#tls_12_4.6_
 * 
 */
