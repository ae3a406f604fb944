namespace Modelos
{
    /// <summary>
    /// Outcome of a web API call: the service's 꽀.ResultadoOperacao (success, code, message, data) under the
    /// names the web API clients use; the code is the HTTP status.
    /// </summary>
    public class Result : 꽀.ResultadoOperacao
    {
        public Result(bool success)
            : base(success)
        {
        }

        public bool IsSuccess()
        {
            return this.Sucesso();
        }

        public void SetSuccess(bool value)
        {
            this.DefinirSucesso(value);
        }

        public long StatusCode()
        {
            return this.Codigo();
        }

        public void SetStatusCode(long value)
        {
            this.DefinirCodigo(value);
        }

        public string Message()
        {
            return this.Mensagem();
        }

        public void SetMessage(string value)
        {
            this.DefinirMensagem(value);
        }

        public object Data()
        {
            return this.Dados();
        }

        public void SetData(object value)
        {
            this.DefinirDados(value);
        }
    }
}
