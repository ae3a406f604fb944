namespace 꽫
{
    /// <summary>
    /// The texts 꼻/TorreTro.cs and MultiBasesMaintenance.cs read by name (an older naming of the
    /// service's tables). CARACTERE_VAZIO is the empty text its name says; every other entry is
    /// hidden like the project's other strings and fails when read.
    /// </summary>
    public static class strings
    {
        public const string CARACTERE_VAZIO = "";
        public static string AMBIENTE_PRODUCAO => Texto(0);
        public static string CHAVE_HOST_DW => Texto(1);
        public static string CHAVE_NOME_DW => Texto(2);
        public static string CHAVE_PORTA_DW => Texto(3);
        public static string CHAVE_SENHA_DW => Texto(4);
        public static string CHAVE_USUARIO_DW => Texto(5);
        public static string DESCRICAO_REINICIO_OPERACAO => Texto(6);
        public static string HEADER_CONTENT_TYPE_JSON => Texto(7);
        public static string IDENTIFICADOR_CONEXAO_DB => Texto(8);
        public static string MARCADOR_AMBIENTE => Texto(9);
        public static string SEPARADOR_AMBIENTE => Texto(10);
        public static string SQL_Delete_LimpaMeio => Texto(11);
        public static string SQL_Recuperar_Limpeza_Dados_Central_Legado => Texto(12);
        public static string TABLE_NAME_TB_LIMPEZA_DADOS => Texto(13);
        public static string URL_HOST_SOCKET => Texto(14);

        private static readonly string[] hc = new string[15];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(strings).Assembly.GetManifestResourceStream("꽫.strings") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.strings: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.strings: a codificação do recurso não é conhecida.");
        }
    }
}
