/*
 * Reads settings from the Windows registry, under HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER.
 * AbrirChave opens a key, LerValor reads one named value as text, and LerInteiro turns that text
 * into a positive integer. Each step catches exceptions and returns a fallback instead of
 * throwing.
 */
using a;
using System;

#pragma warning disable IDE1006

namespace 꽀
{
    internal class LeitorRegistro
    {
        public const int TipoMaquinaLocal = 1;
        public static int LerInteiro(int alternativa, string path, string name, int type = 1)
        {
            try
            {
                string value = LerValor(path, name, type);
                // Only a positive integer is accepted: "15" gives 15, while "0", "-3", "abc" or an
                // empty value return alternativa.
                if ((!string.IsNullOrEmpty(value))
                    && (int.TryParse(value, out int result))
                    && (result > 0))
                {
                    return result;
                }
            }
            catch (Exception)
            {
            }

            return alternativa;
        }

        public static string LerValor(string path, string name, int type = 1)
        {
            string value = gv.꽵();
            try
            {
                using (Microsoft.Win32.RegistryKey key = AbrirChave(path, type))
                {
                    if (key != null)
                    {
                        // If the value name is absent, GetValue gives null and ToString throws.
                        // The catch then keeps the initial gv value, which is also what comes back
                        // when the key can't be opened.
                        value = key.GetValue(name).ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        private static Microsoft.Win32.RegistryKey AbrirChave(string path, int type = 1)
        {
            Microsoft.Win32.RegistryKey key = null;
            try
            {
                if (type == 1)
                {
                    // OpenSubKey returns null for a missing path, and LerValor checks for that
                    // null.
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                }
                else
                {
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);

                }
            }
            catch (Exception)
            {
            }

            return key;
        }

    }
}
