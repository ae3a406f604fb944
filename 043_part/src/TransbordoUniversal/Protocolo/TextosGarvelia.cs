namespace Garvelia
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosGarvelia
    {
        public static string CaminhoChaves() => hc[0] ?? hd(0, 0, 0);
        public static string CaminhoContentRest() => hc[1] ?? hd(1, 0, 0);
        public static string CaminhoParametros() => hc[2] ?? hd(2, 0, 0);
        public static string Endereco() => hc[3] ?? hd(3, 0, 0);
        public static string MensagemErroSideTable() => hc[4] ?? hd(4, 0, 0);

        private static readonly string[] hc = new string[5];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("Garvelia.TextosGarvelia: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
