namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Hidden string table apiReceitaIntegra.Models.TextosReceitaIntegra (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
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

        private static readonly string[] hc = new string[21];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosReceitaIntegra).Assembly.GetManifestResourceStream("apiReceitaIntegra.Models.TextosReceitaIntegra") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos apiReceitaIntegra.Models.TextosReceitaIntegra: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos apiReceitaIntegra.Models.TextosReceitaIntegra: a codificação do recurso não é conhecida.");
        }
    }
}
