namespace Rest
{
    /// <summary>
    /// REST request of the web API clients (ApiClient, WebServiceClient): the service's 꽀.RequisicaoRestServico (the
    /// window's RequisicaoRESTFul, whose EMethod it carries) under the names these callers use. The
    /// answer comes back as a RestResponse.
    /// </summary>
    public class RestRequest : 꽀.RequisicaoRestServico
    {
        public RestRequest(string url, EMethod metodo)
            : base(url, metodo)
        {
        }

        public string Url()
        {
            return this.EndPoint;
        }

        public void AddHeader(string nome, string valor)
        {
            this.addHeader(nome, valor);
        }

        public void SetBody(string corpo)
        {
            this.PostData = corpo;
        }

        public void SetCharset(string codificacao)
        {
            this.EncodingPost = codificacao;
        }


        /// <summary>Sends the request, with the parameters appended to the address.</summary>
        public RestResponse Execute(string parametros)
        {
            return new RestResponse(this.ExecutaRequisicao(parametros));
        }
    }
}
