/*
 * Returns an architecture label: empty text when a certain installer dependency key exists under
 * the registry class root, otherwise "x86" or "amd64" from the running process's pointer width.
 */
using System;

namespace ConsoleIntegracaoAppSegurador.DAO
{
    class DAOArchive
    {
        public string GetArchitectureOS()
        {
            string s_Architecture = "unknown";
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, which gives 32 or 64
            // here.
            int l_Architecture = IntPtr.Size * 8;
            try
            {
                // A missing key makes OpenSubKey return null, so ToString throws; the empty catch
                // keeps "unknown" and control falls to the pointer-size switch.
                s_Architecture = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Installer\\Dependencies\\Microsoft.VS.VC_StandardX86.x86").ToString();
            }
            catch { }

            if (s_Architecture == "unknown")
            {
                switch (l_Architecture)
                {
                    case 32:
                        s_Architecture = "x86";
                        break;
                    case 64:
                        s_Architecture = "amd64";
                        break;
                }
            }
            else
            {
                s_Architecture = String.Empty;
            }
            return s_Architecture;
        }
    }
}
