namespace 꽷
{
    /// <summary>
    /// Written from its caller (__.Processamento.cs ObterDadosCliente): the select of a client's
    /// payer data by its key. Hidden like the project's other SQL: reading it fails.
    /// </summary>
    public static class 꽷꼘
    {
        public static string 꽀()
        {
            return Texto(0);
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꼘).Assembly.GetManifestResourceStream("꽷.꽷꼘") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꼘: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꼘: a codificação do recurso não é conhecida.");
        }
    }
}
