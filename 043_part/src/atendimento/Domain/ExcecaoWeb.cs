using System;

namespace atendimento.Domain
{
    /// <summary>
    /// Thrown by RequisicaoHttp when the server could not be reached or gave no answer.
    /// </summary>
    public class ExcecaoWeb : Exception
    {
        public ExcecaoWeb(string mensagem, Exception causa) : base(mensagem, causa)
        {
        }
    }
}
