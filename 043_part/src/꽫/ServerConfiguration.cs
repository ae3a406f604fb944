namespace 꽫
{
    /// <summary>
    /// The integration server's configuration as ServerConfigurationDAO reads it.
    /// </summary>
    public class ServerConfiguration
    {
        private readonly bool ativo;
        private readonly string acessoUsuarioCriptografado;
        private readonly string urlServidor;

        public ServerConfiguration(bool ativo, string acessoUsuarioCriptografado, string urlServidor)
        {
            this.ativo = ativo;
            this.acessoUsuarioCriptografado = acessoUsuarioCriptografado;
            this.urlServidor = urlServidor;
        }

        public bool IsActive()
        {
            return this.ativo;
        }

        public string GetUserAccessEncrypted()
        {
            return this.acessoUsuarioCriptografado;
        }

        public string GetServerUrl()
        {
            return this.urlServidor;
        }
    }
}
