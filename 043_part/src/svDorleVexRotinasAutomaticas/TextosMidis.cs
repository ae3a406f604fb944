namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// Hidden string table svDorleVexRotinasAutomaticas.TextosMidis (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class TextosMidis
    {
        public static string SqlIncluirExecucao() => hc[0] ?? hd(0, 0, 0);
        public static string TabelaExecucao() => hc[1] ?? hd(1, 0, 0);
        public static string ParametroTabela() => hc[2] ?? hd(2, 0, 0);
        public static string ParametroSolicitacao() => hc[3] ?? hd(3, 0, 0);
        public static string SqlUltimaExecucao() => hc[4] ?? hd(4, 0, 0);
        public static string SqlFinalizarExecucao() => hc[5] ?? hd(5, 0, 0);
        public static string ParametroExecucao() => hc[6] ?? hd(6, 0, 0);
        public static string CaminhoRegistro() => hc[7] ?? hd(7, 0, 0);
        public static string SqlIncluirRetorno() => hc[8] ?? hd(8, 0, 0);
        public static string TabelaRetorno() => hc[9] ?? hd(9, 0, 0);
        public static string ParametroCodigo() => hc[10] ?? hd(10, 0, 0);
        public static string ParametroUsuario() => hc[11] ?? hd(11, 0, 0);
        public static string ParametroBper() => hc[12] ?? hd(12, 0, 0);
        public static string ParametroMensagem() => hc[13] ?? hd(13, 0, 0);
        public static string ParametroConfiguracao() => hc[14] ?? hd(14, 0, 0);
        public static string ParametroSituacao() => hc[15] ?? hd(15, 0, 0);
        public static string EnderecoProducao() => hc[16] ?? hd(16, 0, 0);
        public static string EnderecoHomologacao() => hc[17] ?? hd(17, 0, 0);
        public static string SqlParametros() => hc[18] ?? hd(18, 0, 0);
        public static string TabelaParametros() => hc[19] ?? hd(19, 0, 0);

        private static readonly string[] hc = new string[20];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosMidis).Assembly.GetManifestResourceStream("svDorleVexRotinasAutomaticas.TextosMidis") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos svDorleVexRotinasAutomaticas.TextosMidis: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos svDorleVexRotinasAutomaticas.TextosMidis: a codificação do recurso não é conhecida.");
        }
    }
}
