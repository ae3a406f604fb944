namespace atendimento.AtendimentoOnvio.Comunicacao
{
    /// <summary>
    /// Outcome of a request of the URL-short services: the service's 꽀.ResultadoOperacao (success, code, message,
    /// data) under the names these callers use; the code is a GeneralReturns value.
    /// </summary>
    public class WebRequestResult : 꽀.ResultadoOperacao
    {
        public WebRequestResult()
        {
        }

        public WebRequestResult(bool pSuccess)
            : base(pSuccess)
        {
        }

        public WebRequestResult(bool pSuccess, string pErrorMessage)
            : base(pSuccess, pErrorMessage)
        {
        }

        public bool Success()
        {
            return this.Sucesso();
        }

        public void SetSuccess(bool pSuccess)
        {
            this.DefinirSucesso(pSuccess);
        }

        public object Value()
        {
            return this.Dados();
        }

        public void SetValue(object pValue)
        {
            this.DefinirDados(pValue);
        }

        public string ErrorMessage()
        {
            return this.Mensagem();
        }

        public long ErrorCode()
        {
            return this.Codigo();
        }

        public void SetErrorCode(long pErrorCode)
        {
            this.DefinirCodigo(pErrorCode);
        }
    }
}
