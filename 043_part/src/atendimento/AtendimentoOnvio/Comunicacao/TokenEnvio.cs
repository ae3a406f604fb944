namespace atendimento.AtendimentoOnvio.Comunicacao
{
    /// <summary>
    /// Builds the request of a URL-short service with the robot account's token, as the service's
    /// REST clients do (꽫.ClienteRestIntegracaoBase): the authorization header with the account's token, and the body.
    /// </summary>
    public class TokenEnvio
    {
        public HttpService CreateHttpService(string pUrl, string pBody, HttpService.EMethod pMethod, 꽷.ContaIntegracao pConta)
        {
            HttpService httpService = new HttpService(pUrl, pMethod);
            if (pConta != null && pConta.꾈() != null)
            {
                httpService.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), pConta.꾈()));
            }
            if (!string.IsNullOrEmpty(pBody))
            {
                httpService.SetPostData(pBody);
            }
            return httpService;
        }
    }
}
