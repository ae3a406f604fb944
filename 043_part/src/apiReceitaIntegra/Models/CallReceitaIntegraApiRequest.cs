using Rest;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// A request to a Receita Integra API (made by CallReceitaIntegraApiRequestFactory): the
    /// service's 꽀.RequisicaoRestServico (the window's RequisicaoRESTFul, whose EMethod it carries) under the names
    /// these callers use. Execute sends it with the body's encoding and gives the answer as a
    /// CallReceitaIntegraApiResponse.
    /// </summary>
    public class CallReceitaIntegraApiRequest : 꽀.RequisicaoRestServico
    {
        public CallReceitaIntegraApiRequest(string url, EMethod metodo)
            : base(url, metodo)
        {
        }

        public void SetBody(string corpo)
        {
            this.PostData = corpo;
        }

        public void SetHeaders(HeaderCollection cabecalhos)
        {
            foreach (Header cabecalho in cabecalhos.Items())
            {
                this.addHeader(cabecalho.Name(), cabecalho.Value());
            }
        }

        public CallReceitaIntegraApiResponse Execute(string codificacao)
        {
            this.EncodingPost = codificacao;
            return new CallReceitaIntegraApiResponse(this.ExecutaRequisicao(string.Empty));
        }
    }
}
