namespace 꽷
{
    /// <summary>
    /// Written from its callers (newStructerFiles.cs, ProcessadorIntegracaoBancaria): the SQL of
    /// the banking integration's transfer control and request log (꽫(), 꽇(), 꼲(), 꽒(), 꽋()). Hidden
    /// like the project's other SQL: reading one fails.
    /// </summary>
    public static class 꽷꽋
    {
        public static string 꽫() => Texto(0);

        public static string 꽇() => Texto(1);

        public static string 꼲() => Texto(2);

        public static string 꽒() => Texto(3);

        public static string 꽋() => Texto(4);

        private static readonly string[] hc = new string[5];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꽋).Assembly.GetManifestResourceStream("꽷.꽷꽋") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꽋: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꽋: a codificação do recurso não é conhecida.");
        }
    }
}
