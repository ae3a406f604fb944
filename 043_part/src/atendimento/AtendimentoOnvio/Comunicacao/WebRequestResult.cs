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
            return this.꽀();
        }

        public void SetSuccess(bool pSuccess)
        {
            this.꽀(pSuccess);
        }

        public object Value()
        {
            return this.꼨();
        }

        public void SetValue(object pValue)
        {
            this.꽀(pValue);
        }

        public string ErrorMessage()
        {
            return this.꽫();
        }

        public long ErrorCode()
        {
            return this.꼻();
        }

        public void SetErrorCode(long pErrorCode)
        {
            this.꽀(pErrorCode);
        }
    }
}
