using System.Net;

namespace atendimento.Domain
{
    /// <summary>
    /// The answer of a RequisicaoHttp: status code, its description and the body as text.
    /// </summary>
    public class RespostaHttp
    {
        private readonly HttpStatusCode status;
        private readonly string descricaoStatus;
        private readonly string conteudo;

        public RespostaHttp(HttpStatusCode status, string descricaoStatus, string conteudo)
        {
            this.status = status;
            this.descricaoStatus = descricaoStatus;
            this.conteudo = conteudo;
        }

        public HttpStatusCode ObterStatus()
        {
            return this.status;
        }

        public string ObterDescricaoStatus()
        {
            return this.descricaoStatus;
        }

        public string ObterConteudo()
        {
            return this.conteudo;
        }
    }
}
