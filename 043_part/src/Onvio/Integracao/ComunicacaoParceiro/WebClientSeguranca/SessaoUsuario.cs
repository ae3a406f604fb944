namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The user session a Digital Banking login needs: whether it is authenticated and its token.</summary>
    public class SessaoUsuario
    {
        private readonly object token;

        public SessaoUsuario(object token)
        {
            this.token = token;
        }

        public bool Autenticada()
        {
            return this.token != null;
        }

        public object Token()
        {
            return this.token;
        }
    }
}
