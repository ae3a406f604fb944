using System.Drawing;

namespace BackupNuvem.Properties
{
    /// <summary>
    /// The program's images (written from their callers in Principal: the pictures of the chat and
    /// solution-center buttons). The product's images are not in the checkout; Resources/*.png are
    /// plain stand-ins, embedded under these names.
    /// </summary>
    internal static class Resources
    {
        internal static Image Chat()
        {
            return Ler("BackupNuvem.Properties.chat.png");
        }

        internal static Image CentralSolucoes()
        {
            return Ler("BackupNuvem.Properties.central_solucoes.png");
        }

        private static Image Ler(string nome)
        {
            return Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream(nome));
        }
    }
}
