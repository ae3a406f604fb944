/*
 * Answers questions about the local Windows machine: whether a named process runs, the exit code
 * of a launched command, the OS version and service pack, whether that OS supports TLS 1.2 or
 * NetBIOS, and the last boot time. getWindowsVersion maps Environment.OSVersion onto
 * WindowsVersionType. The TLS and NetBIOS checks compare that result by the enum's declaration
 * order, so that order must follow release order. Only processoRodando and executarComando record
 * failures, writing the exception message to the shared static Error.LastError.
 */
using System;
using Microsoft.Win32;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Principal;

/// <summary>
/// Namespace Platform contém todas as classes relativas a plataforma de hardware (NET FrameWork, Versão do Windows, HD, Ram, Processador, etc)
/// </summary>
/// 

namespace Platform
{
    public class Windows
    {
        /// <summary>
        /// Encontra se um processo está rodando na máquina
        /// </summary>
        /// <param name="as_nome_processo">Nome do Processo Ex: (CALC) Para Saber de Calculadora está ligada no momento</param>
        /// <returns></returns>
        #region processoRodando
        public bool processoRodando(String as_nome_processo)
        {
            var retorno = false;
            try
            {
                // GetProcessesByName matches the process name without its .exe extension; the loop
                // stops at the first element, so the result is simply whether any process has that
                // name.
                var pros = Process.GetProcessesByName(as_nome_processo);
                for (int i = 0; i < pros.Length; i++)
                {
                    var aux = pros[i];
                    retorno = true;
                    break;
                }

            }
            catch (Exception ex )
            { retorno = false; Error.LastError = ex.Message; }
            return retorno;
        }
        #endregion

        /// <summary>
        /// Executa um Comando como : calc e retorna o ExitCode dele
        /// </summary>
        /// <param name="asComando"></param>
        /// <param name="asParametros"></param>
        /// <returns></returns>
        #region executarComando
        public int executarComando(System.String asComando, System.String asParametros)
        {
            // Stays -1 when Start throws or returns false, which happens under shell execute when
            // no new process is started.
            var retorno = -1;
            try
            {
                var aux = new Process();
                aux.StartInfo.FileName = asComando;
                aux.StartInfo.Arguments = asParametros;
                // With shell execute the shell resolves the command, so a short name like calc or
                // a document path can be given, and the hidden window style asks the started
                // program not to show a window.
                aux.StartInfo.UseShellExecute = true;
                aux.StartInfo.CreateNoWindow = true;
                aux.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                if (aux.Start())
                {
                    // Blocks the caller with no timeout until the process ends, so a command that
                    // never exits never lets this return.
                    aux.WaitForExit();
                    retorno = aux.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Error.LastError = ex.Message;
            }
            return retorno;
        }
        #endregion


        /// <summary>
        /// Retorna qual é a versão do windows
        /// </summary>
        /// <returns></returns>
        #region getVeersaoWindows
        public WindowsVersionType getWindowsVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;
            WindowsVersionType win = WindowsVersionType.WindowsInvalido;

            // Platforms other than these two, and version numbers not listed below, leave the
            // result at WindowsInvalido.
            switch (os.Platform)
            {
                
                case PlatformID.Win32Windows:
                    {
                        // Win32Windows covers the 9x line, which is only matched at major 4;
                        // minors 0, 10 and 90 are mapped, and any other minor stays
                        // WindowsInvalido.
                        if (vs.Major == 4)
                        {
                            switch (vs.Minor)
                            {
                                case 0:
                                    win = WindowsVersionType.Windows95;
                                    break;
                                case 10:
                                    win = WindowsVersionType.Windows98;
                                    break;
                                case 90:
                                    win = WindowsVersionType.WindowsME;
                                    break;
                            }
                        }
                        break;
                    }
                // NT versions map by major, then by minor: 5.1 gives WindowsXP and 6.1 gives
                // Windows7_2008R2, while an unlisted minor such as 6.4 stays WindowsInvalido;
                // major 10 maps to Windows10 whatever the minor.
                case PlatformID.Win32NT:
                    {
                        switch (vs.Major)
                        {
                            case 4:
                                win = WindowsVersionType.WindowsNT4;
                                break;
                            case 5:
                                switch (vs.Minor)
                                {
                                    case 0:
                                        win = WindowsVersionType.Windows2000;
                                        break;
                                    case 1:
                                        win = WindowsVersionType.WindowsXP;
                                        break;
                                    case 2:
                                        win = WindowsVersionType.Windows2003;
                                        break;
                                }
                                break;
                            case 6:
                                switch (vs.Minor)
                            {
                                case 0:
                                    win = WindowsVersionType.WindowsVista_2008;
                                    break;
                                case 1:
                                    win = WindowsVersionType.Windows7_2008R2;
                                    break;
                                case 2:
                                    win = WindowsVersionType.Windows8;
                                    break;
                                case 3:
                                    win = WindowsVersionType.Windows8_1;
                                    break;
                            }
                                break;

                            case 10:
                                win = WindowsVersionType.Windows10;
                                break;
                        }
                        break;
                    }
            }
               
            return win;
        }


        public int getServicePackWindows()
        {
            // The service pack text looks like "Service Pack 1"; the prefix is cut off and the
            // remaining "1" is parsed to 1, while an empty string gives 0.
            var spe = Environment.OSVersion.ServicePack;
            var retorno = 0;

            if (spe.Equals(""))
                retorno = 0;
            else
            {
                spe = spe.Substring(spe.IndexOf("Service Pack ") + "Service Pack ".Length);
                // int.Parse throws when the text after the prefix is not a bare number, and
                // nothing here catches it, so the exception reaches the caller.
                retorno = int.Parse(spe);
            }

            return retorno;
        }

        /// <summary>
        /// Verifica se a versão do Windows e o service PAck permite suporte ao TLS 1.2
        /// Isto ocorre nas versoes 6.1 17091 para win 7 e 6.2 para Windows Server 2013
        /// Este Método so esta sendo implementado para suporte as novas Versões de TLS da Sefaz de todos os Estados
        /// </summary>
        /// <returns></returns>
        public bool versaoWindowsPermiteTLS1_2()
        {
            var retorno = false;
            // Decided by version: Windows 10, 8 and 8.1 pass; Windows 7/2008 R2 passes only with a
            // service pack, so "Service Pack 1" gives 1 and true; Vista, older systems and unknown
            // versions fail.
            var winVersion = getWindowsVersion();


            if (winVersion == WindowsVersionType.Windows10)
            {
                retorno = true;
            }
            else if (winVersion == WindowsVersionType.WindowsInvalido)
            {
                retorno = false;
            }
            else if (winVersion > WindowsVersionType.Windows7_2008R2)
            {
                retorno = true;
            }
            else if (winVersion > WindowsVersionType.WindowsVista_2008)
            {
                if (getServicePackWindows() > 0)
                        retorno = true;
                else
                        retorno = false;
            }
            else
            {
                retorno = false;
            }

            return retorno;
        }
        #endregion

        /// <summary>
        /// Implementação do GetTickCount64 por referência do Kernel
        /// </summary>
        /// <returns></returns>
        #region GetTickCount64
        [DllImport("kernel32", EntryPoint = "GetTickCount64")]
        static extern ulong GetTickCount64();

        public string getLastInicializationWindows()
        {
            // GetTickCount64 gives milliseconds since the system started; subtracting that span
            // from the current local time estimates the boot moment, which is returned as text in
            // the current culture's default date format.
            TimeSpan t = TimeSpan.FromMilliseconds(Platform.Windows.GetTickCount64());
            DateTime dt = DateTime.Now.Subtract(t);
            return dt.ToString();
        }
        #endregion

        /// <summary>
        /// Verifica se o sistema operacional da máquina permite uso de NetBios
        /// </summary>
        /// <returns></returns>
        #region netBios
        public bool permiteUsoNetBios()
        {
            // True for Windows7_2008R2 and any later enum value; Vista, older systems and
            // WindowsInvalido give false.
            WindowsVersionType wvt = this.getWindowsVersion();

            if (wvt > WindowsVersionType.WindowsVista_2008)
                return true;
            else
                return false;
        }
        #endregion
    }
}

//https://msdn.microsoft.com/pt-br/library/windows/desktop/ms725494(v=vs.85).aspx
