namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Outcome of a Receita Integra call (the LGPD services): whether it succeeded, what it carries
    /// (the token of GetToken, or the CallReceitaIntegraApiResponse of a request) and an error code
    /// (-2 for invalid credentials). Written from its callers.
    /// </summary>
    public class ReceitaIntegraHttpResult
    {
        public bool Result { get; set; }

        public object Content { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// The id the API returned for the request (the credential update's return code): read from
        /// the answer's body; empty when there is no answer or no such field.
        /// </summary>
        public string GetUploadId()
        {
            CallReceitaIntegraApiResponse resposta = this.Content as CallReceitaIntegraApiResponse;
            if (resposta == null || string.IsNullOrEmpty(resposta.ResponseBody()))
            {
                return string.Empty;
            }
            return Json.ReadUploadId(resposta.ResponseBody()) ?? string.Empty;
        }
    }
}
