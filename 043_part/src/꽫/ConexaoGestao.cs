namespace 꽫
{
    /// <summary>
    /// The base address of the management API 꼻/TorreTro.cs logs in to. Hidden like the project's
    /// other URLs.
    /// </summary>
    public static class ConexaoGestao
    {
        public static string ENDERECO_HTTP => Texto(0);

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(ConexaoGestao).Assembly.GetManifestResourceStream("꽫.ConexaoGestao") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.ConexaoGestao: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.ConexaoGestao: a codificação do recurso não é conhecida.");
        }
    }
}
