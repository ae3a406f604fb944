namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The platform password a request is sent with (as its query, as GetConfigUri does).</summary>
    public class CredencialSenha
    {
        private readonly string senha;

        public CredencialSenha(string senha)
        {
            this.senha = senha;
        }

        public string Senha()
        {
            return this.senha;
        }
    }
}
