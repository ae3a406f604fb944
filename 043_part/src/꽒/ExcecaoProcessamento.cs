using System;

namespace 꽒
{
    /// <summary>
    /// Exceção de processamento.
    /// </summary>
    public class ExcecaoProcessamento : Exception
    {
        /// <summary>
        /// Constrói a exceção.
        /// </summary>
        /// <param name="mensagem">Mensagem de erro.</param>
        public ExcecaoProcessamento(string mensagem) : base(mensagem)
        {
        }
    }
}
