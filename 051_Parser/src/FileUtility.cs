/*
 * Reads a file's version string from its version resource, returning an empty string when the file
 * cannot be read or any exception occurs.
 */
namespace Parser
{
    public static class FileUtility
    {
        public static string getFileVersion(string asCaminho)
        {
            string VersaoMais = "";

            try
            {
                System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(asCaminho);

                VersaoMais = info.FileVersion;
            }
            catch
            {
                VersaoMais = "";
            }

            return VersaoMais;
        }
    }
}
