using System.Security;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// The platform password of the login client: the alternative one when the random choice says
    /// so, else the main one; both are values the project does not have (they fail plainly).
    /// </summary>
    public class SecurityValidators
    {
        public SecureString ChoosePWD(bool alternativa)
        {
            string senha = alternativa ? WebClientSegurancaTextos.SenhaPlataformaAlternativa() : WebClientSegurancaTextos.SenhaPlataforma();
            SecureString segura = new SecureString();
            foreach (char c in senha)
            {
                segura.AppendChar(c);
            }
            segura.MakeReadOnly();
            return segura;
        }
    }
}
