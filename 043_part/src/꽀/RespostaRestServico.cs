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

        public HttpStatusCode GetStatusCode()
        {
            return this.StatusCode;
        }

        public string GetConteudo()
        {
            return this.Conteudo;
        }

        public string GetMensagem()
        {
            return this.Mensagem;
        }

        public Dictionary<string, object> GetHeaders()
        {
            return this.Headers;
        }
    }
}
