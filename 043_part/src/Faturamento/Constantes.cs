namespace Faturamento
{
    /// <summary>
    /// Hidden string table Faturamento.Constantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Constantes
    {
        public static string TAG_INICIO => hc[0] ?? hd(0, 0, 0);
        public static string SERVICO_NF_FATURAMENTO_RESPONSE => hc[1] ?? hd(1, 0, 0);
        public static string SERVICO_NF_FATURAMENTO_NOTA_REQUEST => hc[2] ?? hd(2, 0, 0);
        public static string SERVICO_BASE_EXTERNA_FATURAMENTO => hc[3] ?? hd(3, 0, 0);
        public static string BODY_SUFFIX => hc[4] ?? hd(4, 0, 0);
        public static string SERVICO_DOC_BODY => hc[5] ?? hd(5, 0, 0);
        public static string SERVICO_DOC_NUMBER => hc[6] ?? hd(6, 0, 0);
        public static string SERVICO_DOC_SISTEMA => hc[7] ?? hd(7, 0, 0);
        public static string SERVICO_DOC_ROOT => hc[8] ?? hd(8, 0, 0);
        public static string SERVICO_DOC_DETAIL => hc[9] ?? hd(9, 0, 0);
        public static string SERVICO_DETAIL_QTDE_NORMAL => hc[10] ?? hd(10, 0, 0);
        public static string SERVICO_DETAIL_QTDE_VOL => hc[11] ?? hd(11, 0, 0);
        public static string SERVICO_DETAIL_VALOR_VOLUME => hc[12] ?? hd(12, 0, 0);
        public static string SERVICO_DETAIL_VALOR_NORMAL => hc[13] ?? hd(13, 0, 0);
        public static string SERVICO_DETAIL_EXCEDENTES => hc[14] ?? hd(14, 0, 0);
        public static string SERVICO_DETAIL_DIAS_USD => hc[15] ?? hd(15, 0, 0);
        public static string SERVICO_DETAIL_VLR_EMAIL => hc[16] ?? hd(16, 0, 0);
        public static string SERVICO_DETAIL_VLR_EMAIL_NORMAL => hc[17] ?? hd(17, 0, 0);
        public static string SERVICO_DETAIL_VLR_EMAIL_DES => hc[18] ?? hd(18, 0, 0);
        public static string SERVICO_DOC_TOTALS => hc[19] ?? hd(19, 0, 0);
        public static string SERVICO_TOTALS_CONTA_FRETE => hc[20] ?? hd(20, 0, 0);
        public static string SERVICO_TOTALS_TIPO_DOC => hc[21] ?? hd(21, 0, 0);
        public static string SERVICO_TOTALS_CONTA_LIC => hc[22] ?? hd(22, 0, 0);
        public static string SERVICO_TOTALS_VLR_VOL => hc[23] ?? hd(23, 0, 0);
        public static string SERVICO_TOTALS_VLR_DESP => hc[24] ?? hd(24, 0, 0);
        public static string SERVICO_TOTALS_VLR_FRETE => hc[25] ?? hd(25, 0, 0);
        public static string SERVICO_TOTALS_VLR_ADIC => hc[26] ?? hd(26, 0, 0);
        public static string SERVICO_TOTALS_TOTNF => hc[27] ?? hd(27, 0, 0);
        public static string SERVICO_TOTALS_TOT_CONV => hc[28] ?? hd(28, 0, 0);
        public static string SERVICO_TOTALS_VLR_ADIC_EMAILD => hc[29] ?? hd(29, 0, 0);
        public static string SERVICO_DOC_QTDE => hc[30] ?? hd(30, 0, 0);
        public static string SERVICO_CONTADORES_TRANSACIONAL => hc[31] ?? hd(31, 0, 0);
        public static string SERVICO_QTDE_VLR => hc[32] ?? hd(32, 0, 0);
        public static string SERVICO_QTDE_NAO_TRIB_PRESENTE => hc[33] ?? hd(33, 0, 0);
        public static string SERVICO_QTDE_TRIB_NAO_PRESENTE => hc[34] ?? hd(34, 0, 0);
        public static string SERVICO_QTDE_EMAIL => hc[35] ?? hd(35, 0, 0);
        public static string SERVICO_DOC_ADICIONAL => hc[36] ?? hd(36, 0, 0);
        public static string SERVICO_TOTALS_VLR_A => hc[37] ?? hd(37, 0, 0);
        public static string SERVICO_TOTALS_HST => hc[38] ?? hd(38, 0, 0);
        public static string SERVICO_TOTALS_HFN => hc[39] ?? hd(39, 0, 0);
        public static string SERVICO_TOTALS_NFC => hc[40] ?? hd(40, 0, 0);
        public static string SERVICO_DOC_SERVICOS => hc[41] ?? hd(41, 0, 0);
        public static string SERVICO_DETAIL_PACKDESC => hc[42] ?? hd(42, 0, 0);
        public static string SERVICO_ITEM_CODIGO => hc[43] ?? hd(43, 0, 0);
        public static string SERVICO_DETAIL_VLR_REAL => hc[44] ?? hd(44, 0, 0);
        public static string SERVICO_DETAIL_VLR_FAT => hc[45] ?? hd(45, 0, 0);
        public static string SERVICO_DETAIL_VLR_FAT_ADD => hc[46] ?? hd(46, 0, 0);
        public static string SERVICO_ITEM_IND_TRIBUTAVEL => hc[47] ?? hd(47, 0, 0);
        public static string SERVICO_DETAIL_SERVICODESC => hc[48] ?? hd(48, 0, 0);
        public static string TOTAL_PACK => hc[49] ?? hd(49, 0, 0);
        public static string TOTAL_SERVICO => hc[50] ?? hd(50, 0, 0);
        public static string SERVICO_DETAIL => hc[51] ?? hd(51, 0, 0);
        public static string SERVICO_DETAIL_CLI_COD => hc[52] ?? hd(52, 0, 0);
        public static string SERVICO_DETAIL_DOC_NUM => hc[53] ?? hd(53, 0, 0);
        public static string SERVICO_DETAIL_VLR_MENSAL => hc[54] ?? hd(54, 0, 0);
        public static string arg_CNX => hc[55] ?? hd(55, 0, 0);
        public static string arg_OWN => hc[56] ?? hd(56, 0, 0);
        public static string arg_SIS => hc[57] ?? hd(57, 0, 0);
        public static string arg_DOC => hc[58] ?? hd(58, 0, 0);
        public static string arg_NUM_DOC => hc[59] ?? hd(59, 0, 0);
        public static string arg_SISTEMA => hc[60] ?? hd(60, 0, 0);
        public static string arg_TIPO_DOC => hc[61] ?? hd(61, 0, 0);
        public static string arg_CONTA_LIC => hc[62] ?? hd(62, 0, 0);
        public static string arg_COD_PACK => hc[63] ?? hd(63, 0, 0);
        public static string arg_VLR_REAL_PACK => hc[64] ?? hd(64, 0, 0);
        public static string arg_VLR_FAT_PACK => hc[65] ?? hd(65, 0, 0);
        public static string arg_VLR_FAT_ADIC_PACK => hc[66] ?? hd(66, 0, 0);
        public static string arg_IND_PACK => hc[67] ?? hd(67, 0, 0);
        public static string arg_VLR_TRANS_CON_TRIBUT => hc[68] ?? hd(68, 0, 0);
        public static string arg_QTD_LICENCA => hc[69] ?? hd(69, 0, 0);
        public static string arg_COD_SERVICO => hc[70] ?? hd(70, 0, 0);
        public static string arg_VLR_REAL_SERVICO => hc[71] ?? hd(71, 0, 0);
        public static string arg_VLR_FAT_SERVICO => hc[72] ?? hd(72, 0, 0);
        public static string arg_VLR_FAT_ADIC_SERVICO => hc[73] ?? hd(73, 0, 0);
        public static string arg_IND_SERVICO => hc[74] ?? hd(74, 0, 0);
        public static string arg_QTD_HORAS_NORMAL => hc[75] ?? hd(75, 0, 0);
        public static string arg_QTD_HORAS_VOL => hc[76] ?? hd(76, 0, 0);
        public static string arg_VLR_VOLUME => hc[77] ?? hd(77, 0, 0);
        public static string arg_VLR_NORMAL => hc[78] ?? hd(78, 0, 0);
        public static string arg_EXCEDENTES => hc[79] ?? hd(79, 0, 0);
        public static string arg_DIAS_USD => hc[80] ?? hd(80, 0, 0);
        public static string arg_VALOR_EMAIL => hc[81] ?? hd(81, 0, 0);
        public static string arg_VALOR_EMAIL_NORMAL => hc[82] ?? hd(82, 0, 0);
        public static string arg_VALOR_EMAIL_DESC => hc[83] ?? hd(83, 0, 0);
        public static string arg_DOC_RAIZ => hc[84] ?? hd(84, 0, 0);
        public static string arg_CONTA_FRETE => hc[85] ?? hd(85, 0, 0);
        public static string arg_VLR_VOLUME_TOTAL => hc[86] ?? hd(86, 0, 0);
        public static string arg_VLR_DESP => hc[87] ?? hd(87, 0, 0);
        public static string arg_VLR_FRETE => hc[88] ?? hd(88, 0, 0);
        public static string arg_VLR_ADIC => hc[89] ?? hd(89, 0, 0);
        public static string arg_TOTAL_NF => hc[90] ?? hd(90, 0, 0);
        public static string arg_TOTAL_CONV => hc[91] ?? hd(91, 0, 0);
        public static string arg_VLR_ADIC_EMAIL_DESC => hc[92] ?? hd(92, 0, 0);
        public static string arg_VLR_TRANS_CON => hc[93] ?? hd(93, 0, 0);
        public static string arg_TRANS_CON_NAO_TRIBUTADO_PRESENTE => hc[94] ?? hd(94, 0, 0);
        public static string arg_TRANS_CON_TRIBUTADO_NAO_PRESENTE => hc[95] ?? hd(95, 0, 0);
        public static string arg_QTD_EMAIL => hc[96] ?? hd(96, 0, 0);
        public static string arg_VLR_TRANS_ADIC => hc[97] ?? hd(97, 0, 0);
        public static string arg_VLR_TRANS_TRIB_ADIC => hc[98] ?? hd(98, 0, 0);
        public static string arg_VLR_TRANS_NAO_TRIB_ADIC => hc[99] ?? hd(99, 0, 0);
        public static string arg_VLR_TRANS_TRIB_NAO_PRESENTE_ADIC => hc[100] ?? hd(100, 0, 0);
        public static string ERRO_INSERT_BASE => hc[101] ?? hd(101, 0, 0);
        public static string ERRO_TRACE => hc[102] ?? hd(102, 0, 0);
        public static string arg_TIPO_SERVICO => hc[103] ?? hd(103, 0, 0);
        public static string arg_NUM_SEQ_PERIODO => hc[104] ?? hd(104, 0, 0);
        public static string arg_COD_CLIEN_INTERMED => hc[105] ?? hd(105, 0, 0);
        public static string arg_NUM_DOCUMEN_INTERMED => hc[106] ?? hd(106, 0, 0);
        public static string arg_GLB_VLR_MENSAL_SERVICO => hc[107] ?? hd(107, 0, 0);
        public static string arg_GLB_VALOR_REAL => hc[108] ?? hd(108, 0, 0);
        public static string arg_GLB_VALOR_A_FATURAR => hc[109] ?? hd(109, 0, 0);
        public static string arg_GLB_VALOR_A_FATURADO_ADIC => hc[110] ?? hd(110, 0, 0);
        public static string ERRO_INSERT_PERIODO => hc[111] ?? hd(111, 0, 0);

        private static readonly string[] hc = new string[112];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes).Assembly.GetManifestResourceStream("Faturamento.Constantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Faturamento.Constantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Faturamento.Constantes: a codificação do recurso não é conhecida.");
        }
    }
}
