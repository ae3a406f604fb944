namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// Hidden string table ConsoleIntegracaoAppSegurador.DAO.TextosFiltro (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class TextosFiltro
    {
        public static string SeparadorFiltro() => hc[0] ?? hd(0, 0, 0);
        public static string Conjuncao() => hc[1] ?? hd(1, 0, 0);
        public static string IgualParametro() => hc[2] ?? hd(2, 0, 0);
        public static string Igual() => hc[3] ?? hd(3, 0, 0);
        public static string SqlGravarXmlRejeitado() => hc[4] ?? hd(4, 0, 0);
        public static string TabelaXmlRejeitado() => hc[5] ?? hd(5, 0, 0);
        public static string ParametroData() => hc[6] ?? hd(6, 0, 0);
        public static string ParametroXml() => hc[7] ?? hd(7, 0, 0);
        public static string LimiteColuna() => hc[8] ?? hd(8, 0, 0);

        private static readonly string[] hc = new string[9];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosFiltro).Assembly.GetManifestResourceStream("ConsoleIntegracaoAppSegurador.DAO.TextosFiltro") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos ConsoleIntegracaoAppSegurador.DAO.TextosFiltro: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos ConsoleIntegracaoAppSegurador.DAO.TextosFiltro: a codificação do recurso não é conhecida.");
        }
    }
}
