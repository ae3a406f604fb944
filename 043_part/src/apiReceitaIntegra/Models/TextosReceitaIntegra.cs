namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
    /// </summary>
    internal static partial class TextosReceitaIntegra
    {
        public static string CAMPO_CPF_CNPJ => hc[0] ?? hd(0, 0, 0);
        public static string CAMPO_ARQUIVO_PFX => hc[1] ?? hd(1, 0, 0);
        public static string CAMPO_SENHA => hc[2] ?? hd(2, 0, 0);
        public static string CAMPO_CPF_CNPJ_CLIENTE => hc[3] ?? hd(3, 0, 0);
        public static string CAMPO_NUMERO_CONTROLE => hc[4] ?? hd(4, 0, 0);
        public static string CAMPO_CENSO => hc[5] ?? hd(5, 0, 0);
        public static string CAMPO_ID_RETORNO => hc[6] ?? hd(6, 0, 0);
        public static string CAMPO_USUARIO => hc[7] ?? hd(7, 0, 0);
        public static string CAMPO_SENHA_USUARIO => hc[8] ?? hd(8, 0, 0);
        public static string CAMPO_REFRESH_TOKEN => hc[9] ?? hd(9, 0, 0);
        public static string CAMPO_ACCESS_TOKEN => hc[10] ?? hd(10, 0, 0);
        public static string TABELA_MENSAGENS_RECEITA_INTEGRA => hc[11] ?? hd(11, 0, 0);
        public static string HEADER_PADRAO_NOME => hc[12] ?? hd(12, 0, 0);
        public static string HEADER_PADRAO_VALOR => hc[13] ?? hd(13, 0, 0);
        public static string ERRO_ENVIO => hc[14] ?? hd(14, 0, 0);
        public static string SEPARADOR => hc[15] ?? hd(15, 0, 0);
        public static string SQL_CREDENCIAIS => hc[16] ?? hd(16, 0, 0);
        public static string TABELA_CREDENCIAIS => hc[17] ?? hd(17, 0, 0);
        public static string COLUNA_USUARIO => hc[18] ?? hd(18, 0, 0);
        public static string COLUNA_SENHA => hc[19] ?? hd(19, 0, 0);
        public static string ERRO_LOGIN => hc[20] ?? hd(20, 0, 0);
        public static string BASE_URL_LGPD => hc[21] ?? hd(21, 0, 0);
        public static string REFRESH_TOKEN => hc[22] ?? hd(22, 0, 0);
        public static string TOKEN => hc[23] ?? hd(23, 0, 0);

        private static readonly string[] hc = new string[24];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("apiReceitaIntegra.Models.TextosReceitaIntegra: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
