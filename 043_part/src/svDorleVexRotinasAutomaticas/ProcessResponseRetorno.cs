namespace atendimento.Transmissao.Banking
{
    /// <summary>
    /// The banking partner's answer to one request (SalvarRetornoBanking.Retorno): its HTTP status,
    /// that status as a number, and the body, which the routines log, store and search for the
    /// field to correct.
    /// </summary>
    public class ProcessResponseRetorno
    {
        public System.Net.HttpStatusCode StatusCode { get; set; }

        public int CodigoRetorno { get; set; }

        public string Mensagem { get; set; }
    }
}
