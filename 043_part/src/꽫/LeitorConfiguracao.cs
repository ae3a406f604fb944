namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): reads one value of the service's configuration file
    /// (the data-warehouse host, name, port, user and password), decrypting it when asked. The
    /// file's default place, its layout and the decryption are not known: they are
    /// not in the project, and reading a value fails.
    /// </summary>
    public class LeitorConfiguracao
    {
        /// <summary>
        /// The configuration path 꼻/TorreTro.cs asks for first (its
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

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.LeitorConfiguracao: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
