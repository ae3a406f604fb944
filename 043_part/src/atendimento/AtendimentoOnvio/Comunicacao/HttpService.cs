namespace atendimento.AtendimentoOnvio.Comunicacao
{
    /// <summary>
    /// A request of the URL-short services: the service's REST request 꽀.RequisicaoRestServico (the window's
    /// RequisicaoRESTFul, whose EMethod it carries) under the names these callers use.
    /// </summary>
    public class HttpService : 꽀.RequisicaoRestServico
    {
        private HttpServiceTypes serviceType = HttpServiceTypes.Default();
        private int timeout;

        public HttpService(string pUrl, EMethod pMethod)
            : base(pUrl, pMethod)
        {
        }

        public void SetEncoding(string pEncoding)
        {
            this.SetEncodingPost(pEncoding);
        }

        public void SetServiceType(HttpServiceTypes pServiceType)
        {
            this.serviceType = pServiceType;
        }

        /// <summary>
        /// The request's time limit in milliseconds (a number in text). The window's request sends
        /// with its own fixed limit (RequisicaoRESTFul.TIMEOUT_PADRAO), so the value is kept with
        /// the request only.
        /// </summary>
        public void SetTimeoutMilliSeconds(string pTimeout)
        {
            this.timeout = int.Parse(pTimeout);
        }

        public System.Net.WebHeaderCollection Headers()
        {
            return this.GetHeaders();
        }

        /// <summary>Sends the request with the body in the given format (its content type).</summary>
        public HTTPServiceResult Send(string pFormat)
        {
            this.SetContentType(pFormat);
            return new HTTPServiceResult(this.Enviar(string.Empty));
        }
    }
}
