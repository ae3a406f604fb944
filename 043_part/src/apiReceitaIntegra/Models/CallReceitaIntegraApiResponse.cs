using System.Net;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Answer of a CallReceitaIntegraApiRequest: the service's 꽀.RespostaRestServico (the window's
    /// RequisicaoRESTFulResposta) under the names the LGPD services use.
    /// </summary>
    public class CallReceitaIntegraApiResponse : 꽀.RespostaRestServico
    {
        public CallReceitaIntegraApiResponse(atendimento.RequisicaoRESTFulResposta resposta)
            : base(resposta)
        {
        }

        public new HttpStatusCode StatusCode()
        {
            return base.StatusCode;
        }

        public string ResponseBody()
        {
            return this.Conteudo;
        }
    }
}
