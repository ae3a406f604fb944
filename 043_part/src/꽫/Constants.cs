namespace 꽫
{
    /// <summary>
    /// The parameter and DataTable names 꼻/TorreTro.cs and MultiBasesMaintenance.cs read by name.
    /// Hidden like the project's other strings.
    /// </summary>
    public static class Constants
    {
        public static string PARAM_DESCRICAO => Texto(0);
        public static string PARAM_ID => Texto(1);
        public static string PARAM_OPERATIONS_STATUS => Texto(2);
        public static string PARAM_SERVICE_CALLBACK => Texto(3);
        public static string PARAM_STATUS_SERVICO => Texto(4);
        public static string TABLE_NAME_SP_CONSULTA_CONFIG_SERVIDOR_SELECT => Texto(5);
        public static string TABLE_NAME_SP_CONSULTA_OPERACOES_REINICIO_SERVICO => Texto(6);
        public static string TABLE_NAME_SP_CONSULTA_OPERACOES_SERVICO => Texto(7);

        private static readonly string[] hc = new string[8];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(Constants).Assembly.GetManifestResourceStream("꽫.Constants") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.Constants: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.Constants: a codificação do recurso não é conhecida.");
        }
    }
}
