namespace DorleVex.Util
{
    /// <summary>
    /// Hidden string table DorleVex.Util.ComandosSql (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class ComandosSql
    {
        public static string NOTAS_SELECIONADAS => hc[0] ?? hd(0, 0, 0);
        public static string NOTAS_LOTE => hc[1] ?? hd(1, 0, 0);
        public static string NOTAS_LOTE_PAGINADO => hc[2] ?? hd(2, 0, 0);
        public static string DADOS_NOTA => hc[3] ?? hd(3, 0, 0);
        public static string EVENTOS_CONTINGENCIA => hc[4] ?? hd(4, 0, 0);
        public static string EVENTOS => hc[5] ?? hd(5, 0, 0);
        public static string ENTREGADORES => hc[6] ?? hd(6, 0, 0);
        public static string ESTABELECIMENTO => hc[7] ?? hd(7, 0, 0);
        public static string DOCUMENTO => hc[8] ?? hd(8, 0, 0);
        public static string CHAVE => hc[9] ?? hd(9, 0, 0);
        public static string NOTAS_VINCULADAS => hc[10] ?? hd(10, 0, 0);
        public static string EM_PROCESSAMENTO_LOTE => hc[11] ?? hd(11, 0, 0);
        public static string EM_PROCESSAMENTO_GERAL => hc[12] ?? hd(12, 0, 0);
        public static string LOTE_SINCRONIZADO => hc[13] ?? hd(13, 0, 0);
        public static string INSERE_EVENTO_HISTORICO => hc[14] ?? hd(14, 0, 0);
        public static string EXCLUI_EVENTO_PENDENTE => hc[15] ?? hd(15, 0, 0);
        public static string DESACORDO => hc[16] ?? hd(16, 0, 0);
        public static string STATUS_NOTA => hc[17] ?? hd(17, 0, 0);
        public static string RETORNO_ENVIO => hc[18] ?? hd(18, 0, 0);
        public static string RECIBO => hc[19] ?? hd(19, 0, 0);
        public static string INSERE_RETORNO => hc[20] ?? hd(20, 0, 0);
        public static string RETORNO_CONSULTA => hc[21] ?? hd(21, 0, 0);
        public static string LOTE_PROCESSADO => hc[22] ?? hd(22, 0, 0);
        public static string CONFIGURACAO_CONEXAO => hc[23] ?? hd(23, 0, 0);
        public static string RETORNO_EVENTO => hc[24] ?? hd(24, 0, 0);
        public static string EMPRESA_DESTINATARIO => hc[25] ?? hd(25, 0, 0);

        private static readonly string[] hc = new string[26];

        private static string hd(int index, int start, int length)
        {
            if (typeof(ComandosSql).Assembly.GetManifestResourceStream("DorleVex.Util.ComandosSql") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVex.Util.ComandosSql: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DorleVex.Util.ComandosSql: a codificação do recurso não é conhecida.");
        }
    }
}
