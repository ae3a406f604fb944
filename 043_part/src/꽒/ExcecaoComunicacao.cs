using System;

namespace 꽒
{
    /// <summary>
    /// Exceção de comunicação.
    /// </summary>
    public class ExcecaoComunicacao : Exception
    {
        /// <summary>
        /// Constrói a exceção.
        /// </summary>
        /// <param name="mensagem">Mensagem de erro.</param>
        public ExcecaoComunicacao(string mensagem) : base(mensagem)
        {
        }
    }
}
