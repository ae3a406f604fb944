using PrinterUtils;

namespace PrinterUtilsExports
{
    /// <summary>
    /// Classe publique contenant les fonctions accessibles en tant que fonctions statiques non membre de la classe depuis l'interface API de la DLL PrinterUtils version 1.0
    /// </summary>
    public class InterfaceDLL
    {
        /// <summary>
        /// Vérifie si une imprimante par défaut est configurée 
        /// </summary>
        /// <returns>true : si une imprimante est configurée par défaut - false : si aucune imprimante n'est configurée par défaut</returns>
        public static bool IsDefaultPrinterSet()
            {
            // Delegates to Utils so that callers of the exported API and of the library class
            // always get the same answer.
            return Utils.IsDefaultPrinterSet();
            }

        /// <summary>
        /// Retourne le nom de l'imprimante par default configurée
        /// </summary>
        /// <returns>le nom (string) de l'imprimante par défaut</returns>
        public static string GetDefaultPrinterName()
            {
                // Returns an empty string, never null, when no default printer is set, so callers
                // need not test for null.
                return Utils.GetDefaultPrinterName();
            }
    }

}
