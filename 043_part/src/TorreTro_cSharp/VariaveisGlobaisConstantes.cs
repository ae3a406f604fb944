namespace TorreTro_cSharp
{
    /// <summary>
    /// Hidden string table TorreTro_cSharp.VariaveisGlobaisConstantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class VariaveisGlobaisConstantes
    {
        public static string MENSAGEM_AVISO => hc[0] ?? hd(0, 0, 0);
        public static string MODULO_TRANSMISSAO => hc[1] ?? hd(1, 0, 0);
        public static string MODO_EXECUCAO_APPLIC => hc[2] ?? hd(2, 0, 0);
        public static string MENSAGEM_ERRO => hc[3] ?? hd(3, 0, 0);
        public static string MODULO_CADASTROS_DESCRICAO => hc[4] ?? hd(4, 0, 0);
        public static string MODULO_INICIAR_SERVICOS => hc[5] ?? hd(5, 0, 0);
        public static string EVENTO_BOXE_MANIFEST => hc[6] ?? hd(6, 0, 0);
        public static string PREFIXO_TOPICO_EVENTOS => hc[7] ?? hd(7, 0, 0);
        public static string PREFIXO_TRANSMISSAO_BASE => hc[8] ?? hd(8, 0, 0);
        public static string SEPARADOR_TRANSMISSAO => hc[9] ?? hd(9, 0, 0);
        public static string SUFIXO_TOKEN => hc[10] ?? hd(10, 0, 0);
        public static string EVENTO_PLANO_CONTAS_CONTA_AZUL => hc[11] ?? hd(11, 0, 0);
        public static string SUFIXO_TOKEN_RETORNO => hc[12] ?? hd(12, 0, 0);
        public static string EVENTO_RETORNO_PLANO_CONTAS_CONTA_AZUL => hc[13] ?? hd(13, 0, 0);
        public static string SQL_GRAVAR_EVENTO => hc[14] ?? hd(14, 0, 0);
        public static string TABELA_EVENTOS => hc[15] ?? hd(15, 0, 0);
        public static string ARGUMENTO_EVENTO => hc[16] ?? hd(16, 0, 0);
        public static string ARGUMENTO_JSON => hc[17] ?? hd(17, 0, 0);
        public static string SQL_PRODUTO_BANKING => hc[18] ?? hd(18, 0, 0);
        public static string SQL_PRODUTO_ADIANTAMENTO_SALARIAL => hc[19] ?? hd(19, 0, 0);
        public static string TABELA_EMPRESA_ICEBERG => hc[20] ?? hd(20, 0, 0);
        public static string COLUNA_SITUACAO_BANKING => hc[21] ?? hd(21, 0, 0);
        public static string TABELA_PRODUTO_ADIANTAMENTO_SALARIAL => hc[22] ?? hd(22, 0, 0);
        public static string NUMERO_CONVENIO_VGT => hc[23] ?? hd(23, 0, 0);
        public static string CANAL_ONVIO => hc[24] ?? hd(24, 0, 0);
        public static string CANAL_ICEBERG => hc[25] ?? hd(25, 0, 0);
        public static string EVENTO_LANCAMENTOS_CONTABEIS => hc[26] ?? hd(26, 0, 0);
        public static string EVENTO_BOXE_SATISFACAO => hc[27] ?? hd(27, 0, 0);
        public static string EVENTO_BENEFICIOS_CALCULADOS => hc[28] ?? hd(28, 0, 0);
        public static string EVENTO_BAIXA_ENCARGOS_CONTA_AZUL => hc[29] ?? hd(29, 0, 0);
        public static string EVENTO_APURACAO_ASSISTIDA_RECEBIMENTO => hc[30] ?? hd(30, 0, 0);
        public static string EVENTO_BRCLIENT => hc[31] ?? hd(31, 0, 0);
        public static string EVENTO_LANCAMENTOS_ICEBERG => hc[32] ?? hd(32, 0, 0);
        public static string EVENTO_CONTAS_FINANCEIRAS_ICEBERG => hc[33] ?? hd(33, 0, 0);
        public static string EVENTO_ADIANTAMENTO_SALARIAL => hc[34] ?? hd(34, 0, 0);
        public static string EVENTO_LOAN_INFORMATION_BANKING => hc[35] ?? hd(35, 0, 0);
        public static string EVENTO_EMPRESTIMO_CONSIGNADO => hc[36] ?? hd(36, 0, 0);

        private static readonly string[] hc = new string[37];

        private static string hd(int index, int start, int length)
        {
            if (typeof(VariaveisGlobaisConstantes).Assembly.GetManifestResourceStream("TorreTro_cSharp.VariaveisGlobaisConstantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro_cSharp.VariaveisGlobaisConstantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos TorreTro_cSharp.VariaveisGlobaisConstantes: a codificação do recurso não é conhecida.");
        }
    }
}
