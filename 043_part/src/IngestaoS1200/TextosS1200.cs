namespace IngestaoS1200
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosS1200
    {
        public static string ColunaNumeroOrdem() => hc[0] ?? hd(0, 0, 0);
        public static string ColunaIdentificador() => hc[1] ?? hd(1, 0, 0);
        public static string ColunaTipoEvento() => hc[2] ?? hd(2, 0, 0);
        public static string ColunaCodigoEmpresa() => hc[3] ?? hd(3, 0, 0);
        public static string ColunaCodigoEmpregado() => hc[4] ?? hd(4, 0, 0);
        public static string ColunaCpf() => hc[5] ?? hd(5, 0, 0);
        public static string ColunaNome() => hc[6] ?? hd(6, 0, 0);
        public static string ColunaMatricula() => hc[7] ?? hd(7, 0, 0);
        public static string ColunaCpfTsve() => hc[8] ?? hd(8, 0, 0);
        public static string ColunaCnpjTsve() => hc[9] ?? hd(9, 0, 0);
        public static string ColunaCodigoEmpregadoOrigem() => hc[10] ?? hd(10, 0, 0);
        public static string ColunaCodigoRemuneracao() => hc[11] ?? hd(11, 0, 0);
        public static string ColunaDataReferencia() => hc[12] ?? hd(12, 0, 0);
        public static string ColunaInicioObrigatoriedade() => hc[13] ?? hd(13, 0, 0);
        public static string ColunaFimObrigatoriedade() => hc[14] ?? hd(14, 0, 0);
        public static string ColunaInicioAnalise() => hc[15] ?? hd(15, 0, 0);
        public static string ColunaFimAnalise() => hc[16] ?? hd(16, 0, 0);
        public static string ColunaInicioEfd() => hc[17] ?? hd(17, 0, 0);
        public static string ColunaDataTermino() => hc[18] ?? hd(18, 0, 0);
        public static string ColunaDataLeitura() => hc[19] ?? hd(19, 0, 0);
        public static string ColunaNToolCid() => hc[20] ?? hd(20, 0, 0);
        public static string ColunaNToolVer() => hc[21] ?? hd(21, 0, 0);
        public static string ColunaNToolIp() => hc[22] ?? hd(22, 0, 0);
        public static string SqlAtualizarPublicado() => hc[23] ?? hd(23, 0, 0);
        public static string ParametroSituacao() => hc[24] ?? hd(24, 0, 0);
        public static string ParametroCodigoHttp() => hc[25] ?? hd(25, 0, 0);
        public static string ParametroNumeroOrdem() => hc[26] ?? hd(26, 0, 0);
        public static string SqlAtualizarPendente() => hc[27] ?? hd(27, 0, 0);
        public static string ParametroMensagem() => hc[28] ?? hd(28, 0, 0);
        public static string SqlAtualizarResultado() => hc[29] ?? hd(29, 0, 0);
        public static string ParametroIdentificador() => hc[30] ?? hd(30, 0, 0);

        private static readonly string[] hc = new string[31];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("IngestaoS1200.TextosS1200: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
