namespace EnvioNotas.Suporte
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosSuporte
    {
        public static string ProtocoloInvalido => hc[0] ?? hd(0, 0, 0);

        private static readonly string[] hc = new string[1];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("EnvioNotas.Suporte.TextosSuporte: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
