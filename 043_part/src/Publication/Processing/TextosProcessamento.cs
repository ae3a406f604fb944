namespace Processing
{
    /// <summary>
    /// Hidden string table Processing.TextosProcessamento (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class TextosProcessamento
    {
        public static string ArgumentoChaveFila() => hc[0] ?? hd(0, 0, 0);
        public static string ChaveFilaAtual() => hc[1] ?? hd(1, 0, 0);
        public static string ColunaIgnorarTentativas() => hc[2] ?? hd(2, 0, 0);
        public static string IgnorarAbortos() => hc[3] ?? hd(3, 0, 0);
        public static string MensagemLimiteRequisicoes() => hc[4] ?? hd(4, 0, 0);
        public static string NomeConexaoFila() => hc[5] ?? hd(5, 0, 0);
        public static string SqlConfiguracaoFila() => hc[6] ?? hd(6, 0, 0);
        public static string SqlLiberarFila() => hc[7] ?? hd(7, 0, 0);
        public static string SqlSociosHabilitado() => hc[8] ?? hd(8, 0, 0);
        public static string TabelaConfiguracaoFila() => hc[9] ?? hd(9, 0, 0);
        public static string TabelaSociosHabilitado() => hc[10] ?? hd(10, 0, 0);

        private static readonly string[] hc = new string[11];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosProcessamento).Assembly.GetManifestResourceStream("Processing.TextosProcessamento") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Processing.TextosProcessamento: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Processing.TextosProcessamento: a codificação do recurso não é conhecida.");
        }
    }
}
