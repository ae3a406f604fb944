using System.Net;

namespace 꽫
{
    /// <summary>
    /// The answer of a RequisicaoRest: its HTTP status and its body as text.
    /// </summary>
    public class RespostaRest
    {
        public RespostaRest(HttpStatusCode status, string content)
        {
            this.Status = status;
            this.Content = content;
        }

        public HttpStatusCode Status { get; private set; }

        public string Content { get; private set; }
    }
}
