/*
 * Reports whether the MSXML 6 DOM class is registered under HKEY_CLASSES_ROOT. It returns an empty
 * string when the class is registered. Otherwise it returns the process bitness "32" or "64", or
 * "erro" for any other pointer size.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace atendimento
{
    class ControleMSXML
    {
        #region Methods

        public String of_verificarMSXML6()
        {
            String ls_retorno = "erro";
            int lsBits = IntPtr.Size * 8;

            try
            {
                // OpenSubKey returns null when the key is missing, so ToString throws and the
                // empty catch leaves ls_retorno as "erro".
                ls_retorno = Registry.ClassesRoot.OpenSubKey("Msxml2.DOMDocument.6.0").ToString();
            }
            catch
            {
            }

            if (ls_retorno == "erro")
            {
                switch (lsBits)
                {
                    case 32:
                        return "32";
                    case 64:
                        return "64";
                    default:
                        break;
                }
            }
            else
            {
                ls_retorno = "";
            }
            
            return ls_retorno;
        }
        #endregion Methods
    }
}
