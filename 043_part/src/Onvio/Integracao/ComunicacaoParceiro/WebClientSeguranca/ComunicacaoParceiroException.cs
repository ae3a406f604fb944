using System;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>A failed exchange of the login client with the platform (a try the caller may repeat).</summary>
    public class ComunicacaoParceiroException : Exception
    {
        public ComunicacaoParceiroException(string mensagem)
            : base(mensagem)
        {
        }
    }
}
