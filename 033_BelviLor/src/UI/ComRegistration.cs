using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BelviLor.UI
{
    /// <summary>
    /// Chaves extras que fazem o host enxergar a classe COM como controle ActiveX (regasm grava o resto):
    /// Control, MiscStatus, TypeLib e Version em HKCR\CLSID\{ClassId}.
    /// </summary>
    public static class ComRegistration
    {
        public static void RegisterControl(Type t)
        {
            try
            {
                using (RegistryKey chave = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + t.GUID.ToString("B")))
                {
                    chave.CreateSubKey("Control").Close();
                    using (RegistryKey misc = chave.CreateSubKey("MiscStatus"))
                        misc.SetValue("", "131457");
                    using (RegistryKey typeLib = chave.CreateSubKey("TypeLib"))
                        typeLib.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));
                    Version versao = t.Assembly.GetName().Version;
                    using (RegistryKey version = chave.CreateSubKey("Version"))
                        version.SetValue("", versao.Major + "." + versao.Minor);
                }
            }
            catch (Exception ex)
            {
                throw new ComRegistrationException("Falha ao registrar o controle " + t.FullName + ".", ex);
            }
        }

        public static void UnregisterControl(Type t)
        {
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + t.GUID.ToString("B"), false);
            }
            catch (Exception ex)
            {
                throw new ComRegistrationException("Falha ao remover o registro do controle " + t.FullName + ".", ex);
            }
        }
    }
}
