using System.Net;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The answer of a WebRequisicao: its status and its body.</summary>
    public class WebResposta
    {
        private readonly atendimento.RequisicaoRESTFulResposta resposta;

        public WebResposta(atendimento.RequisicaoRESTFulResposta resposta)
        {
            this.resposta = resposta;
        }

        public HttpStatusCode StatusCode()
        {
            return this.resposta.StatusCode;
        }

        public string Conteudo()
        {
            return this.resposta.Conteudo;
        }
    }
}
