namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosFiltro
    {
        public static string SeparadorFiltro() => hc[0] ?? hd(0, 0, 0);
        public static string Conjuncao() => hc[1] ?? hd(1, 0, 0);
        public static string IgualParametro() => hc[2] ?? hd(2, 0, 0);
        public static string SqlGravarXmlRejeitado() => hc[4] ?? hd(4, 0, 0);
        public static string TabelaXmlRejeitado() => hc[5] ?? hd(5, 0, 0);
        public static string ParametroData() => hc[6] ?? hd(6, 0, 0);
        public static string ParametroXml() => hc[7] ?? hd(7, 0, 0);
        public static string LimiteColuna() => hc[8] ?? hd(8, 0, 0);

        private static readonly string[] hc = new string[9];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("ConsoleIntegracaoAppSegurador.DAO.TextosFiltro: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
