namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// Hidden string table svDorleVexRotinasAutomaticas.PessoaJuridica (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class PessoaJuridica
    {
        public static string NOME_TABELA_BUSCA => hc[0] ?? hd(0, 0, 0);
        public static string LOG_BUSCAR_ERRO => hc[1] ?? hd(1, 0, 0);
        public static string NOME_TABELA_EXECUCAO => hc[2] ?? hd(2, 0, 0);
        public static string LOG_NAO_FOI_POSSIVEL_INICIAR_TRANSACTACTION => hc[3] ?? hd(3, 0, 0);
        public static string LOG_ATUALIZACAO_ERRO_EXECUCAO => hc[4] ?? hd(4, 0, 0);
        public static string LOG_PREPARAR_TRANSMISSAO => hc[5] ?? hd(5, 0, 0);
        public static string Log_REGISTROS_A_SEREM_PROCESSAO => hc[6] ?? hd(6, 0, 0);
        public static string LOG_REGISTRO => hc[7] ?? hd(7, 0, 0);
        public static string LOG_EM_SEU_TERMINO => hc[8] ?? hd(8, 0, 0);
        public static string LOG_COM_ERRO => hc[9] ?? hd(9, 0, 0);
        public static string LOG_REGISTRO_SINCRONIZADO => hc[10] ?? hd(10, 0, 0);
        public static string LOG_CADASTRAR => hc[11] ?? hd(11, 0, 0);
        public static string LOG_ATUALIZAR => hc[12] ?? hd(12, 0, 0);
        public static string LOG_SEQUENCIAL => hc[13] ?? hd(13, 0, 0);
        public static string LOG_VALOR3 => hc[14] ?? hd(14, 0, 0);
        public static string LOG_VALOR4 => hc[15] ?? hd(15, 0, 0);
        public static string LOG_ATUALIZAR_PESSOA_JURIDICA => hc[16] ?? hd(16, 0, 0);
        public static string NOME_TABELA_VERIFICACAO => hc[17] ?? hd(17, 0, 0);
        public static string COLUMNNAME_IND_EMPRESA => hc[18] ?? hd(18, 0, 0);
        public static string LOG_VERIFICACAO_ERRO => hc[19] ?? hd(19, 0, 0);
        public static string COLUMNNAME_IND_REPRESENTANTE => hc[20] ?? hd(20, 0, 0);
        public static string COLUMNNAME_IND_MEI => hc[21] ?? hd(21, 0, 0);
        public static string COLUMNNAME_EMAIL => hc[22] ?? hd(22, 0, 0);
        public static string COLUMNNAME_TIPO_CADASTRO => hc[23] ?? hd(23, 0, 0);
        public static string COLUMNNAME_NUM_LATITUDE => hc[24] ?? hd(24, 0, 0);
        public static string COLUMNNAME_NUM_LONGITUDE => hc[25] ?? hd(25, 0, 0);
        public static string COLUMNNAME_DATA_INIC_ATIVIDADE => hc[26] ?? hd(26, 0, 0);
        public static string COLUMNNAME_VLR_FATURAMENTO => hc[27] ?? hd(27, 0, 0);
        public static string COLUMNNAME_BPER => hc[28] ?? hd(28, 0, 0);
        public static string ATTIBUTE_CODIGO => hc[29] ?? hd(29, 0, 0);
        public static string PATCH_OPERACAO => hc[30] ?? hd(30, 0, 0);
        public static string PATCH_CAMINHO => hc[31] ?? hd(31, 0, 0);
        public static string COLUMNNAME_TIPO => hc[32] ?? hd(32, 0, 0);
        public static string LOG_ATUALIZACAO_GERADO_ERRO => hc[33] ?? hd(33, 0, 0);

        private static readonly string[] hc = new string[34];

        private static string hd(int index, int start, int length)
        {
            if (typeof(PessoaJuridica).Assembly.GetManifestResourceStream("svDorleVexRotinasAutomaticas.PessoaJuridica") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos svDorleVexRotinasAutomaticas.PessoaJuridica: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos svDorleVexRotinasAutomaticas.PessoaJuridica: a codificação do recurso não é conhecida.");
        }
    }
}
