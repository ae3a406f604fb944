using Microsoft.Win32;

namespace EditorLayouts.Util
{
    public static class ControleRegistro
    {
        /// <summary>
        /// Reads a value as text from HKEY_LOCAL_MACHINE (aiRaiz 1) or HKEY_CURRENT_USER (any other
        /// root); "" when the key or the value is missing.
        /// </summary>
        public static string getValorRegistro(string asChave, string asNome, int aiRaiz)
        {
            RegistryKey lRaiz = aiRaiz == 1 ? Registry.LocalMachine : Registry.CurrentUser;
            using (RegistryKey lChave = lRaiz.OpenSubKey(asChave))
            {
                return lChave?.GetValue(asNome)?.ToString() ?? "";
            }
        }
    }
}
