namespace Garvelia
{
    /// <summary>
    /// Hidden string table Garvelia.TextosGarvelia (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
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
            if (typeof(TextosGarvelia).Assembly.GetManifestResourceStream("Garvelia.TextosGarvelia") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Garvelia.TextosGarvelia: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Garvelia.TextosGarvelia: a codificação do recurso não é conhecida.");
        }
    }
}
