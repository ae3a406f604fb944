namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): the secret bytes sent with the management API
    /// login. A secret of the project, hidden like its other strings: reading it fails.
    /// </summary>
    public static class CertificateSecrets
    {
        public static byte[] GetToken()
        {
            return System.Convert.FromBase64String(Texto(0));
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
            if (typeof(CertificateSecrets).Assembly.GetManifestResourceStream("꽫.CertificateSecrets") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.CertificateSecrets: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.CertificateSecrets: a codificação do recurso não é conhecida.");
        }
    }
}
