using System.Net;

namespace Rest
{
    /// <summary>
    /// Answer of a RestRequest: the service's 꽀.RespostaRestServico (the window's RequisicaoRESTFulResposta) under
    /// the names the web API clients use.
    /// </summary>
    public class RestResponse : 꽀.RespostaRestServico
    {
        public RestResponse(atendimento.RequisicaoRESTFulResposta resposta)
            : base(resposta)
        {
        }

        public new HttpStatusCode StatusCode()
        {
            return base.StatusCode;
        }

        public string Content()
        {
            return this.Conteudo;
        }
    }
}
