namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// The answer of an ApiRequest: its status, its body and, when the server sent an error, the
    /// error text.
    /// </summary>
    internal class ApiResposta
    {
        public System.Net.HttpStatusCode Status { get; set; }

        public string Conteudo { get; set; }

        public string MensagemErro { get; set; }
    }
}
