namespace 꽫
{
    /// <summary>
    /// The messages, trace ids and the login URI 꼻/TorreTro.cs and MultiBasesMaintenance.cs read by
    /// name. Hidden like the project's other strings.
    /// </summary>
    public static class message
    {
        public static string EX_Erro_Generico => Texto(0);
        public static string LogTrace_Erro_Localizado_Servico => Texto(1);
        public static string LogTrace_Local_APP => Texto(2);
        public static string MSG_Configuracao_Delete => Texto(3);
        public static string MSG_Erro_Erro_Connexao_WBS => Texto(4);
        public static string MSG_Erro_Falhar_Obeter_Token => Texto(5);
        public static string MSG_Erro_Limpar_Tickets => Texto(6);
        public static string MSG_Erro_Limpar_Tickets_Buscar_Dados_Limpeza_Legado => Texto(7);
        public static string MSG_Erro_Limpar_Tickets_Executar => Texto(8);
        public static string MSG_Falhar_Obter_Token => Texto(9);
        public static string MSG_Info_Limpar_Tickets_Concluida => Texto(10);
        public static string MSG_Info_Limpar_Tickets_Inciada => Texto(11);
        public static string MSG_Odorizador_Configuracao_Nao_Encontrada => Texto(12);
        public static string MSG_Odorizador_ErroConectarIntegrador => Texto(13);
        public static string TRACEID_Erro_CallBack => Texto(14);
        public static string TRACEID_Erro_Connexao_WBS => Texto(15);
        public static string TRACEID_Erro_PrefParser => Texto(16);
        public static string TRACE_Abertura_Conexao => Texto(17);
        public static string URI_Get_Login => Texto(18);

        private static readonly string[] hc = new string[19];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(message).Assembly.GetManifestResourceStream("꽫.message") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.message: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.message: a codificação do recurso não é conhecida.");
        }
    }
}
