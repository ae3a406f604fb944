using System.Net;

namespace EstruturaDocumentsOnvio.Internet
{
    /// <summary>
    /// Reply of a Requisicao: status, body text and the status description.
    /// </summary>
    public class Resposta
    {
        public HttpStatusCode StatusCode { get; private set; }
        public string Conteudo { get; private set; }
        public string Mensagem { get; private set; }

        public Resposta(HttpStatusCode StatusCode, string Conteudo, string Mensagem)
        {
            this.StatusCode = StatusCode;
            this.Conteudo = Conteudo;
            this.Mensagem = Mensagem;
        }
    }
}
