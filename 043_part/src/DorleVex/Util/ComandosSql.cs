namespace DorleVex.Util
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class ComandosSql
    {
        public static string NOTAS_LOTE => hc[1] ?? hd(1, 0, 0);
        public static string NOTAS_LOTE_PAGINADO => hc[2] ?? hd(2, 0, 0);
        public static string DADOS_NOTA => hc[3] ?? hd(3, 0, 0);
        public static string EVENTOS_CONTINGENCIA => hc[4] ?? hd(4, 0, 0);
        public static string EVENTOS => hc[5] ?? hd(5, 0, 0);
        public static string ENTREGADORES => hc[6] ?? hd(6, 0, 0);
        public static string ESTABELECIMENTO => hc[7] ?? hd(7, 0, 0);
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
            throw new System.NotSupportedException("DorleVex.Util.ComandosSql: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
