using System;
using Microsoft.Win32;

namespace Windows_Registries
{
    /// <summary>
    /// Registro COM (regasm) de um controle ActiveX: marca a classe como controle para os
    /// hospedeiros OLE, e desfaz a marca ao remover o registro.
    /// </summary>
    public static class ClassRegistration
    {
        public static void RegistraObjetoCOM(Type t)
        {
            using (RegistryKey clsid = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + t.GUID.ToString("B")))
            {
                clsid.CreateSubKey("Control").Close();
                using (RegistryKey misc = clsid.CreateSubKey("MiscStatus"))
                    misc.SetValue("", "131457");
            }
        }

        public static void UnregisterFunction(Type t)
        {
            using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + t.GUID.ToString("B"), true))
            {
                if (clsid == null) return;
                clsid.DeleteSubKey("Control", false);
                clsid.DeleteSubKey("MiscStatus", false);
            }
        }
    }
}
