using System.Drawing;

namespace atendimento
{
    /// <summary>
    /// The images of the agent's forms, embedded with the assembly: 궸 is the document shown on
    /// the history's file button.
    /// </summary>
    internal static class 굔궟
    {
        internal static Image 궸()
        {
            return Image.FromStream(typeof(굔궟).Assembly.GetManifestResourceStream("굔.굔궟.궸.png"));
        }
    }
}
