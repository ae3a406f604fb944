using System.Drawing.Printing;


namespace PrinterUtils
{
    /// <summary>
    /// Stateless helpers; each call reads the current printer configuration again.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Detecte la présence d'une imprimante par défaut configurée
        /// </summary>
        /// <returns>true si une imprimante par défaut est configurée, false dans le cas contraire</returns>
        public static bool IsDefaultPrinterSet()
        {            // si aucune imprimante disponnible, retourner false 
            PrintDocument doc = new PrintDocument();
            // A new PrintDocument is bound to the default printer; the name check rejects the
            // placeholder text PrinterSettings reports when no default exists.
            if (PrinterSettings.InstalledPrinters.Count > 0 && doc.PrinterSettings.IsDefaultPrinter && doc.PrinterSettings.PrinterName != "Default printer is not set.")
            { return true; }
            else return false;
        }
        /// <summary>
        /// Retourne le nom de l'imprimante par default configurée
        /// </summary>
        /// <returns>le nom de l'imprimante par default</returns>
        public static string GetDefaultPrinterName()
        {
            if (IsDefaultPrinterSet())
            {
                // A fresh PrintDocument picks up the current default, so the name matches the
                // check made just above.
                PrintDocument doc = new PrintDocument();
                return doc.PrinterSettings.PrinterName;
            }

            else return "";
        }



    }
}
