namespace 꾈
{
    /// <summary>
    /// Written from its caller (ConsultaBanco): the select it runs (꼹꼶). Hidden like the project's
    /// other SQL: reading it fails.
    /// </summary>
    public static class 꾈꽛
    {
        public static string 꼹꼶 => Texto(0);

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꾈꽛).Assembly.GetManifestResourceStream("꾈.꾈꽛") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꾈.꾈꽛: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꾈.꾈꽛: a codificação do recurso não é conhecida.");
        }
    }
}
