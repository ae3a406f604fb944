namespace atendimento.Platform
{
    /// <summary>
    /// Hidden string table atendimento.Platform.Constantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Constantes
    {
        public static string QC_CREF_DOMINIORECEITA => hc[0] ?? hd(0, 0, 0);
        public static string QC_CREF_REGEXEMAILNOSPACE => hc[1] ?? hd(1, 0, 0);
        public static string QC_CREF_REGEXMAIL => hc[2] ?? hd(2, 0, 0);
        public static string Separador_Traço => hc[3] ?? hd(3, 0, 0);
        public static string UTF8 => hc[4] ?? hd(4, 0, 0);
        public static string QC_CREF_ENVIACONSULTACONTROL => hc[5] ?? hd(5, 0, 0);

        private static readonly string[] hc = new string[6];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes).Assembly.GetManifestResourceStream("atendimento.Platform.Constantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Platform.Constantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos atendimento.Platform.Constantes: a codificação do recurso não é conhecida.");
        }
    }
}
