namespace 꽫
{
    /// <summary>
    /// Written from its caller (TorreTro.2.cs): reads one value of the service's configuration file
    /// (the data-warehouse host, name, port, user and password), decrypting it when asked. The
    /// file's default place, its layout and the decryption are not known: they are hidden like the
    /// project's other strings, and reading a value fails.
    /// </summary>
    public class LeitorConfiguracao
    {
        /// <summary>
        /// The configuration path TorreTro.2.cs asks for first (its
        /// Configuracao.CAMINHO_CONFIGURACAO); null (unset) makes it use the default file.
        /// </summary>
        public static string CAMINHO_CONFIGURACAO;

        private readonly string caminho;

        public LeitorConfiguracao()
        {
        }

        public LeitorConfiguracao(string caminho)
        {
            this.caminho = caminho;
        }

        public string LerValor(string chave, bool criptografado, string padrao)
        {
            string arquivo = this.caminho ?? Texto(0);
            throw new System.NotSupportedException(Texto(1) + arquivo + chave);
        }

        private static readonly string[] hc = new string[2];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(LeitorConfiguracao).Assembly.GetManifestResourceStream("꽫.LeitorConfiguracao") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.LeitorConfiguracao: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.LeitorConfiguracao: a codificação do recurso não é conhecida.");
        }
    }
}
