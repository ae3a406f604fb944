namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
            throw new System.NotSupportedException("svDorleVexRotinasAutomaticas.TextosMidis: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
