using System.Collections.Generic;
using System.Net;
using atendimento;

namespace 꽀
{
    /// <summary>
    /// Answer of a request made through RequisicaoRestServico: the window's RequisicaoRESTFulResposta (058) with the
    /// service's accessors (status, content, message, headers).
    /// </summary>
    public class RespostaRestServico : RequisicaoRESTFulResposta
    {
        public RespostaRestServico(HttpStatusCode status, string conteudo, string mensagem, Dictionary<string, object> cabecalhos)
            : base(status, conteudo, mensagem, cabecalhos ?? new Dictionary<string, object>())
        {
        }

        public RespostaRestServico(RequisicaoRESTFulResposta resposta)
            : this(resposta.StatusCode, resposta.Conteudo, resposta.Mensagem, resposta.Headers)
        {
        }

        public HttpStatusCode 꽀()
        {
            return this.StatusCode;
        }

        public string 꽫()
        {
            return this.Conteudo;
        }

        public string 꼻()
        {
            return this.Mensagem;
        }

        public Dictionary<string, object> 꼨()
        {
            return this.Headers;
        }
    }
}
