namespace TransbordoUniversal
{
    /// <summary>
    /// Hidden string table TransbordoUniversal.TextosTransbordo (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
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
        public static string FiltroHistoricoFranquia() => hc[7] ?? hd(7, 0, 0);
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
            if (typeof(TextosTransbordo).Assembly.GetManifestResourceStream("TransbordoUniversal.TextosTransbordo") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos TransbordoUniversal.TextosTransbordo: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos TransbordoUniversal.TextosTransbordo: a codificação do recurso não é conhecida.");
        }
    }
}
