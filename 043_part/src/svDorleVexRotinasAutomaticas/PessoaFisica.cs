namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// Hidden string table svDorleVexRotinasAutomaticas.PessoaFisica (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class PessoaFisica
    {
        public static string NOME_TABELA_BUSCA => hc[0] ?? hd(0, 0, 0);
        public static string COLUMNNAME_SEQ => hc[1] ?? hd(1, 0, 0);
        public static string LOG_ATUALIZACAO_ERRO_INESPERADO => hc[2] ?? hd(2, 0, 0);
        public static string LOG_NAO_FOI_POSSIVEL_INICIAR_TRANSACTACTION => hc[3] ?? hd(3, 0, 0);
        public static string LOG_ATUALIZACAO_ERRO_EXECUCAO => hc[4] ?? hd(4, 0, 0);
        public static string LOG_PREPARAR_TRANSMISSAO => hc[5] ?? hd(5, 0, 0);
        public static string LOG_REGISTRO => hc[6] ?? hd(6, 0, 0);
        public static string LOG_VALOR1 => hc[7] ?? hd(7, 0, 0);
        public static string Log_SEQUENCIAL => hc[8] ?? hd(8, 0, 0);
        public static string LOG_TRANSMITIDO_COM_SUCESSO => hc[9] ?? hd(9, 0, 0);
        public static string LOG_TRANSMITIDO_COM_ERRO => hc[10] ?? hd(10, 0, 0);
        public static string LOG_CADASTRAR => hc[11] ?? hd(11, 0, 0);
        public static string LOG_ATUALIZAR => hc[12] ?? hd(12, 0, 0);
        public static string LOG_EXERCICIO => hc[13] ?? hd(13, 0, 0);
        public static string LOG_CODIGO_RETORNO => hc[14] ?? hd(14, 0, 0);
        public static string LOG_CORRIGINDO_ERRO => hc[15] ?? hd(15, 0, 0);
        public static string ATTIBUTE_CODIGO => hc[16] ?? hd(16, 0, 0);
        public static string COLUMNNAME_NOME_EXIBICAO => hc[17] ?? hd(17, 0, 0);
        public static string COLUMNNAME_NUM_CPF => hc[18] ?? hd(18, 0, 0);
        public static string COLUMNNAME_EMAIL => hc[19] ?? hd(19, 0, 0);
        public static string COLUMNNAME_NUM_TELEFONE => hc[20] ?? hd(20, 0, 0);
        public static string COLUMNNAME_DATA_NASC => hc[21] ?? hd(21, 0, 0);
        public static string COLUMNNAME_SEQMIDIS => hc[22] ?? hd(22, 0, 0);
        public static string COLUMNNAME_BPER => hc[23] ?? hd(23, 0, 0);
        public static string LOG_ATUALIZACAO_GERADO_ERRO => hc[24] ?? hd(24, 0, 0);

        private static readonly string[] hc = new string[25];

        private static string hd(int index, int start, int length)
        {
            if (typeof(PessoaFisica).Assembly.GetManifestResourceStream("svDorleVexRotinasAutomaticas.PessoaFisica") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos svDorleVexRotinasAutomaticas.PessoaFisica: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos svDorleVexRotinasAutomaticas.PessoaFisica: a codificação do recurso não é conhecida.");
        }
    }
}
