using System.Drawing;

namespace atendimento
{
    /// <summary>
    /// The images of the agent's forms, embedded with the assembly: Documento is the document
    /// shown on the history's file button.
    /// </summary>
    internal static class Imagens
    {
        internal static Image Documento()
        {
            return Image.FromStream(typeof(Imagens).Assembly.GetManifestResourceStream("굔.굔궟.궸.png"));
        }
    }
}
