namespace DorleVex
{
    /// <summary>
    /// Hidden string table DorleVex.Constantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// Entries 0, 2, 3 and 142 to 144 are read only by classes written for the project (DorleVex
    /// Conexao, XmlRetorno, UtilConversao): they are not the product's hidden values but values the
    /// project does not have, so hv fails plainly, saying so.
    /// </summary>
    internal static partial class Constantes
    {
        public static class XML
        {
            public static string XML_CONSULTA_RECIBO => hv(0);
            public static string TAG_EVENTO_RETORNO => hv(2);
            public static string TAG_CHAVE_EVENTO => hv(3);
            public static string TAG_CODIGO_RETORNO => hc[4] ?? hd(4, 0, 0);
            public static string TAG_MENSAGEM_RETORNO => hc[5] ?? hd(5, 0, 0);
            public static string TAG_EMPRESA => hc[62] ?? hd(62, 0, 0);
            public static string TAG_CNPJ => hc[63] ?? hd(63, 0, 0);
            public static string XML_ABRE_EVENTO => hc[101] ?? hd(101, 0, 0);
            public static string XML_FECHA_ATRIBUTO => hc[102] ?? hd(102, 0, 0);
            public static string XML_FECHA_EVENTO => hc[103] ?? hd(103, 0, 0);
            public static string XML_ABRE_ENVIO => hc[104] ?? hd(104, 0, 0);
            public static string XML_DECLARACAO => hc[105] ?? hd(105, 0, 0);
            public static string XML_ABRE_CABECALHO => hc[106] ?? hd(106, 0, 0);
            public static string XML_ABRE_TAG_DOCUMENTO => hc[107] ?? hd(107, 0, 0);
            public static string XML_ABRE_EMITENTE => hc[108] ?? hd(108, 0, 0);
            public static string XML_ABRE_TAG_CODIGO => hc[109] ?? hd(109, 0, 0);
            public static string XML_FECHA_TAG_CODIGO => hc[110] ?? hd(110, 0, 0);
            public static string XML_ABRE_TAG_UF => hc[111] ?? hd(111, 0, 0);
            public static string XML_FECHA_TAG_UF => hc[112] ?? hd(112, 0, 0);
            public static string XML_FECHA_EMITENTE => hc[113] ?? hd(113, 0, 0);
            public static string XML_ABRE_DESTINATARIO => hc[114] ?? hd(114, 0, 0);
            public static string XML_FECHA_DESTINATARIO => hc[115] ?? hd(115, 0, 0);
            public static string XML_ABRE_EVENTOS => hc[116] ?? hd(116, 0, 0);
            public static string XML_FECHA_EVENTOS => hc[117] ?? hd(117, 0, 0);
            public static string XML_FECHA_CABECALHO => hc[118] ?? hd(118, 0, 0);
            public static string XML_ABRE_RODAPE => hc[119] ?? hd(119, 0, 0);
            public static string XML_FECHA_RODAPE => hc[120] ?? hd(120, 0, 0);
            public static string XML_FECHA_ENVIO => hc[121] ?? hd(121, 0, 0);
            public static string TAG_RECIBO => hc[124] ?? hd(124, 0, 0);
            public static string TAG_ERRO => hc[128] ?? hd(128, 0, 0);
            public static string TAG_CODIGO_ERRO => hc[129] ?? hd(129, 0, 0);
            public static string TAG_MENSAGEM_ERRO => hc[131] ?? hd(131, 0, 0);
            public static string TAG_CORRECAO => hc[132] ?? hd(132, 0, 0);
            public static string TAG_SEM_RETORNO => hc[133] ?? hd(133, 0, 0);
            public static string TAG_RETORNO => hc[134] ?? hd(134, 0, 0);
            public static string TAG_TEMPO_ESPERA => hc[135] ?? hd(135, 0, 0);
        }
        public static class Strings
        {
            public static string EMPTY => hc[1] ?? hd(1, 0, 0);
            public static string SEPARADOR => hc[10] ?? hd(10, 0, 0);
            public static string FINAL => hc[20] ?? hd(20, 0, 0);
            public static string TRUE => hc[80] ?? hd(80, 0, 0);
            public static string TRUE1 => hc[81] ?? hd(81, 0, 0);
            public static string FALSE => hc[82] ?? hd(82, 0, 0);
            public static string FALSE1 => hc[83] ?? hd(83, 0, 0);
            public static string ASPAS_SIMPLES => hc[122] ?? hd(122, 0, 0);
            public static string VAZIO => hc[123] ?? hd(123, 0, 0);
            public static string DOIS_PONTOS => hc[126] ?? hd(126, 0, 0);
            public static string TRACO => hc[127] ?? hd(127, 0, 0);
            public static string ZERO => hc[130] ?? hd(130, 0, 0);
        }
        public static class Tabelas
        {
            public static class Colunas
            {
                public static string CODIGO_RETORNO => hc[6] ?? hd(6, 0, 0);
                public static string MENSAGEM_RETORNO => hc[7] ?? hd(7, 0, 0);
                public static string ID_LOTE => hc[8] ?? hd(8, 0, 0);
                public static string SEQUENCIA => hc[9] ?? hd(9, 0, 0);
                public static string SEQUENCIA_NOTA => hc[12] ?? hd(12, 0, 0);
                public static string DOCUMENTO => hc[13] ?? hd(13, 0, 0);
                public static string ID_DOCUMENTO => hc[14] ?? hd(14, 0, 0);
                public static string TIPO_DOCUMENTO => hc[15] ?? hd(15, 0, 0);
                public static string CODIGO_RETORNO_PREVIO => hc[16] ?? hd(16, 0, 0);
                public static string EVENTOS_A_TRANSFERIR => hc[17] ?? hd(17, 0, 0);
                public static string MODO_CONVERSAO => hc[18] ?? hd(18, 0, 0);
                public static string TIPO_CONVERSAO => hc[19] ?? hd(19, 0, 0);
                public static string SITUACAO_1 => hc[22] ?? hd(22, 0, 0);
                public static string SITUACAO_2 => hc[23] ?? hd(23, 0, 0);
                public static string SITUACAO_3 => hc[24] ?? hd(24, 0, 0);
                public static string MODO_EXECUCAO => hc[25] ?? hd(25, 0, 0);
                public static string SITUACAO => hc[26] ?? hd(26, 0, 0);
                public static string TERMINAL_EXECUCAO => hc[27] ?? hd(27, 0, 0);
                public static string ACAO => hc[28] ?? hd(28, 0, 0);
                public static string ID_NOTA => hc[30] ?? hd(30, 0, 0);
                public static string XML_ENVIO => hc[31] ?? hd(31, 0, 0);
                public static string CODIGO_RETORNO_ENVIO => hc[32] ?? hd(32, 0, 0);
                public static string MENSAGEM_RETORNO_ENVIO => hc[33] ?? hd(33, 0, 0);
                public static string DATA_ENVIO => hc[34] ?? hd(34, 0, 0);
                public static string RECIBO => hc[35] ?? hd(35, 0, 0);
                public static string CODIGO_RETORNO_CONSULTA => hc[36] ?? hd(36, 0, 0);
                public static string MENSAGEM_RETORNO_CONSULTA => hc[37] ?? hd(37, 0, 0);
                public static string DATA_CONSULTA => hc[38] ?? hd(38, 0, 0);
                public static string XML_RETORNO_CONSULTA => hc[39] ?? hd(39, 0, 0);
                public static string XML_RETORNO_ENVIO => hc[40] ?? hd(40, 0, 0);
                public static string ID_FONTE => hc[41] ?? hd(41, 0, 0);
                public static string NUMERO_PAGINA => hc[42] ?? hd(42, 0, 0);
                public static string STATUS => hc[43] ?? hd(43, 0, 0);
                public static string CHAVE => hc[44] ?? hd(44, 0, 0);
                public static string XML => hc[45] ?? hd(45, 0, 0);
                public static string DESCRICAO => hc[46] ?? hd(46, 0, 0);
                public static string IDENTIFICADOR => hc[47] ?? hd(47, 0, 0);
                public static string NUMERO => hc[48] ?? hd(48, 0, 0);
                public static string CNPJ => hc[49] ?? hd(49, 0, 0);
                public static string TERMINAL => hc[50] ?? hd(50, 0, 0);
                public static string DATA_CRIACAO => hc[51] ?? hd(51, 0, 0);
                public static string DATA_TRANSMISSAO => hc[52] ?? hd(52, 0, 0);
                public static string HORA => hc[53] ?? hd(53, 0, 0);
                public static string TIPO_TRANSMISSAO => hc[54] ?? hd(54, 0, 0);
                public static string DATA_ALTERACAO => hc[55] ?? hd(55, 0, 0);
                public static string ID_EMPRESA => hc[59] ?? hd(59, 0, 0);
                public static string CODIGO_DOCUMENTO => hc[61] ?? hd(61, 0, 0);
                public static string PARAMETRO_DOCUMENTO => hc[65] ?? hd(65, 0, 0);
                public static string PARAMETRO_ATIVO => hc[66] ?? hd(66, 0, 0);
                public static string PARAMETRO_RETORNO => hc[68] ?? hd(68, 0, 0);
                public static string PARAMETRO_ID_LOTE => hc[69] ?? hd(69, 0, 0);
                public static string PARAMETRO_DOCUMENTO_1 => hc[70] ?? hd(70, 0, 0);
                public static string PARAMETRO_RETORNO_1 => hc[71] ?? hd(71, 0, 0);
                public static string PARAMETRO_TIPO_TRANSMISSAO => hc[72] ?? hd(72, 0, 0);
                public static string PARAMETRO_ID_LOTE_1 => hc[73] ?? hd(73, 0, 0);
                public static string PARAMETRO_DOCUMENTO_2 => hc[74] ?? hd(74, 0, 0);
                public static string PARAMETRO_TIPO_TRANSMISSAO_1 => hc[75] ?? hd(75, 0, 0);
                public static string QUANTIDADE => hc[76] ?? hd(76, 0, 0);
                public static string ID_CHAVE => hc[78] ?? hd(78, 0, 0);
                public static string ID_CHAVE_TENANT_ID => hc[79] ?? hd(79, 0, 0);
                public static string TIPO_RETORNO => hc[92] ?? hd(92, 0, 0);
                public static string STATUS_EVENTO => hc[93] ?? hd(93, 0, 0);
                public static string ID_USUARIO => hc[94] ?? hd(94, 0, 0);
                public static string OBSERVACAO => hc[95] ?? hd(95, 0, 0);
                public static string COMPLEMENTO => hc[96] ?? hd(96, 0, 0);
                public static string SITUACAO_EVENTO => hc[97] ?? hd(97, 0, 0);
                public static string PARAMETRO_SEQUENCIA_NOTA => hc[99] ?? hd(99, 0, 0);
                public static string PARAMETRO_SEQUENCIA_NOTA_1 => hc[100] ?? hd(100, 0, 0);
                public static string VALOR_WHERE => hc[136] ?? hd(136, 0, 0);
                public static string TIPO_OPERACAO => hc[137] ?? hd(137, 0, 0);
                public static string PARAMETRO_ID_NOTA => hc[138] ?? hd(138, 0, 0);
                public static string PARAMETRO_TIPO_OPERACAO => hc[139] ?? hd(139, 0, 0);
                public static string CORRECAO => hc[140] ?? hd(140, 0, 0);
                public static string PARAMETRO_ID_LOTE_PROCESSADO => hc[141] ?? hd(141, 0, 0);
                public static string CHAVE_DOCUMENTO => hv(142);
                public static string CODIGO_EMPRESA => hv(143);
                public static string UF => hv(144);
            }
            public static string TABELA_LOTE_CONTINGENCIA => hc[11] ?? hd(11, 0, 0);
            public static string TABELA_LOTE_FORMATACAO => hc[21] ?? hd(21, 0, 0);
            public static string TABELA_NOTA_FORMATACAO => hc[29] ?? hd(29, 0, 0);
            public static string TABELA_LOTE_FORMATACAO_ENTREGADOR => hc[56] ?? hd(56, 0, 0);
            public static string TABELA_ESTABELECIMENTO_FORMATACAO => hc[57] ?? hd(57, 0, 0);
            public static string TABELA_DOCUMENTO_FORMATACAO => hc[60] ?? hd(60, 0, 0);
            public static string TABELA_NOTAS_VINCULADAS => hc[64] ?? hd(64, 0, 0);
            public static string TABELA_PROCESSAMENTO => hc[67] ?? hd(67, 0, 0);
            public static string TABELA_PROCESSAR => hc[77] ?? hd(77, 0, 0);
            public static string TABELA_EVENTO_HISTORICO => hc[91] ?? hd(91, 0, 0);
            public static string TABELA_EVENTO_PENDENTE => hc[98] ?? hd(98, 0, 0);
        }
        public static class Documento
        {
            public static int DOCUMENTO_PADRAO => int.Parse(hc[58] ?? hd(58, 0, 0));
        }
        public static class Acoes
        {
            public static string DESCRICAO_ACAO_1 => hc[84] ?? hd(84, 0, 0);
            public static string DESCRICAO_ACAO_4 => hc[85] ?? hd(85, 0, 0);
            public static string DESCRICAO_ACAO_3 => hc[86] ?? hd(86, 0, 0);
            public static string DESCRICAO_ACAO_5 => hc[87] ?? hd(87, 0, 0);
            public static string DESCRICAO_ACAO_2 => hc[88] ?? hd(88, 0, 0);
            public static string DESCRICAO_ACAO_8 => hc[89] ?? hd(89, 0, 0);
            public static string DESCRICAO_ACAO_9 => hc[90] ?? hd(90, 0, 0);
        }
        public static class Formatos
        {
            public static string DATA_HORA => hc[125] ?? hd(125, 0, 0);
        }

        private static readonly string[] hc = new string[145];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes).Assembly.GetManifestResourceStream("DorleVex.Constantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVex.Constantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DorleVex.Constantes: a codificação do recurso não é conhecida.");
        }

        private static string hv(int index)
        {
            throw new System.NotSupportedException("DorleVex.Constantes: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
