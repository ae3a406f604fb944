namespace TransbordoUniversal
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosTransbordo
    {
        public static string ArgumentoPacote() => hc[0] ?? hd(0, 0, 0);
        public static string ArgumentoProtocolo() => hc[1] ?? hd(1, 0, 0);
        public static string ArgumentoStatus() => hc[2] ?? hd(2, 0, 0);
        public static string ArgumentoTabela() => hc[3] ?? hd(3, 0, 0);
        public static string CorpoAuditorAsisEmpresa() => hc[4] ?? hd(4, 0, 0);
        public static string EnderecoAuditorAsisEmpresa() => hc[5] ?? hd(5, 0, 0);
        public static string EnderecoAuditorAsisParametros() => hc[6] ?? hd(6, 0, 0);
        public static string MensagemErroCargaInicial() => hc[8] ?? hd(8, 0, 0);
        public static string ParametrosDesativados() => hc[9] ?? hd(9, 0, 0);
        public static string SqlAutorizacoesPacote() => hc[10] ?? hd(10, 0, 0);
        public static string SqlCargaInicial() => hc[11] ?? hd(11, 0, 0);
        public static string SqlChavesCandidatos() => hc[12] ?? hd(12, 0, 0);
        public static string SqlChavesPacote() => hc[13] ?? hd(13, 0, 0);
        public static string SqlDocumentosProcessados() => hc[14] ?? hd(14, 0, 0);
        public static string SqlProtocoloPacote() => hc[15] ?? hd(15, 0, 0);
        public static string SqlRemoverProtocoloCandidato() => hc[16] ?? hd(16, 0, 0);
        public static string SqlRemoverProtocoloPacote() => hc[17] ?? hd(17, 0, 0);
        public static string SqlRemoverProtocolos() => hc[18] ?? hd(18, 0, 0);
        public static string TabelaChaves() => hc[19] ?? hd(19, 0, 0);
        public static string TabelaProtocolos() => hc[20] ?? hd(20, 0, 0);
        public static string XmlDesativacao() => hc[21] ?? hd(21, 0, 0);
        public static string XmlDorleVex() => hc[22] ?? hd(22, 0, 0);
        public static string XmlExclusao() => hc[23] ?? hd(23, 0, 0);
        public static string XmlPacote() => hc[24] ?? hd(24, 0, 0);
        public static string XmlRegistro() => hc[25] ?? hd(25, 0, 0);

        private static readonly string[] hc = new string[26];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("TransbordoUniversal.TextosTransbordo: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
