using System.Collections.Generic;
using System.Net;

namespace Nucleo
{
    /// <summary>
    /// Answer of an HTTP call of the service framework (RequisicaoHttp, RequisicaoConsulta,
    /// ClienteToken): the service's 꽀.RespostaRestServico (the window's RequisicaoRESTFulResposta) under the names its
    /// callers use.
    /// </summary>
    public class RespostaHttp : 꽀.RespostaRestServico
    {
        public RespostaHttp(HttpStatusCode status, string conteudo, string mensagem, Dictionary<string, object> cabecalhos)
            : base(status, conteudo, mensagem, cabecalhos)
        {
        }

        public RespostaHttp(atendimento.RequisicaoRESTFulResposta resposta)
            : base(resposta)
        {
        }

        public new HttpStatusCode StatusCode()
        {
            return base.StatusCode;
        }

        public HttpStatusCode ObterStatus()
        {
            return base.StatusCode;
        }

        public string ObterConteudo()
        {
            return this.Conteudo;
        }
    }
}
