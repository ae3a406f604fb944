namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// The chatbot's HTTP request: the service's REST request 꽀.RequisicaoRestServico (the window's
    /// RequisicaoRESTFul, whose EMethod it carries) under the names ChatbotActionTransfer uses. The
    /// body is set when it is created (WebRequestFactory); Send appends its parameters to the address.
    /// </summary>
    public class HttpRequest : global::꽀.RequisicaoRestServico
    {
        public HttpRequest(string url, EMethod method)
            : base(url, method)
        {
        }

        public void SetCharset(string charset)
        {
            this.SetEncodingPost(charset);
        }

        public void SetAcceptLanguage(string language)
        {
            this.AdicionarCabecalho("Accept-Language", language);
        }

        public HttpResponse Send(string parameters)
        {
            return new HttpResponse(this.ExecutaRequisicao(parameters));
        }
    }
}
