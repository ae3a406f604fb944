using System.Net;

namespace atendimento.AtendimentoOnvio.Comunicacao
{
    /// <summary>
    /// Answer of a request sent through HttpService: the service's 꽀.RespostaRestServico (status, content, message,
    /// headers) under the names these callers use.
    /// </summary>
    public class HTTPServiceResult : 꽀.RespostaRestServico
    {
        public HTTPServiceResult(RequisicaoRESTFulResposta pResposta)
            : base(pResposta)
        {
        }

        public string StrOutMessage()
        {
            return this.GetConteudo();
        }

        public HttpStatusCode HttpStatusCode()
        {
            return this.GetStatusCode();
        }
    }
}
