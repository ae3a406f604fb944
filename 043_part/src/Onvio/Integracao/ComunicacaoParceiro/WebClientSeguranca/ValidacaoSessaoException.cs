using System;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The Digital Banking login found no usable user session.</summary>
    public class ValidacaoSessaoException : Exception
    {
        public ValidacaoSessaoException(string mensagem)
            : base(mensagem)
        {
        }
    }
}
