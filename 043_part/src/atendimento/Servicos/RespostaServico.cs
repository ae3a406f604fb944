using System.Net;

namespace atendimento.Servicos
{
    /// <summary>The answer of the service: its status and body.</summary>
    public class RespostaServico
    {
        public RespostaServico(HttpStatusCode status, string conteudo)
        {
            this.Status = status;
            this.Conteudo = conteudo;
        }

        public HttpStatusCode Status { get; private set; }

        public string Conteudo { get; private set; }

        public HttpStatusCode ObterStatusCode()
        {
            return this.Status;
        }
    }
}
