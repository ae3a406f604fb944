namespace atendimento.Servicos
{
    /// <summary>
    /// The outcome of a client's request: success (a 2xx answer) and what came back (the
    /// RespostaServico, or the exception when no answer came).
    /// </summary>
    public class ResultadoRequisicao
    {
        private readonly bool sucesso;
        private readonly object retorno;

        public ResultadoRequisicao(bool sucesso, object retorno)
        {
            this.sucesso = sucesso;
            this.retorno = retorno;
        }

        public bool IsSucesso()
        {
            return this.sucesso;
        }

        public object ObterRetorno()
        {
            return this.retorno;
        }
    }
}
