namespace Processing
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
            throw new System.NotSupportedException("Processing.TextosProcessamento: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
