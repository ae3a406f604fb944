namespace 꽫
{
    /// <summary>
    /// The SQL of the monitored-operations check (꼻/TorreTro.cs VerificaOperacoesMonitoradas):
    /// select the monitored operations, mark one stopped, find its service, insert its restart.
    /// Hidden like the project's other SQL.
    /// </summary>
    public static class IntegracaoSQL
    {
        public static string ObterOperacaoMonitorada() => Texto(0);
        public static string AtualizaStatusOperacoes() => Texto(1);
        public static string ConsultaNomeServicoPorOperation() => Texto(2);
        public static string InsereOperacoesReinicioCallback() => Texto(3);
        public static string InsereOperacoesReinicio() => Texto(4);

        private static readonly string[] hc = new string[5];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(IntegracaoSQL).Assembly.GetManifestResourceStream("꽫.IntegracaoSQL") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.IntegracaoSQL: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.IntegracaoSQL: a codificação do recurso não é conhecida.");
        }
    }
}
