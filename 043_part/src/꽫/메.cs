namespace 꽫
{
    /// <summary>
    /// Written from its caller (꽫꽦.cs, the benefits worker 꽫꽦): the two texts it names 메.싆 (the
    /// source its log lines are written under) and 메.싁 (the name of its database connection).
    /// Hidden like the project's other strings: reading one fails.
    /// </summary>
    public static class 메
    {
        public static string 싆 => Texto(0);

        public static string 싁 => Texto(1);

        private static readonly string[] hc = new string[2];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(메).Assembly.GetManifestResourceStream("꽫.메") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.메: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.메: a codificação do recurso não é conhecida.");
        }
    }
}
