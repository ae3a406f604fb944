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
            return this.꽀();
        }

        public void SetSuccess(bool value)
        {
            this.꽀(value);
        }

        public long StatusCode()
        {
            return this.꼻();
        }

        public void SetStatusCode(long value)
        {
            this.꽀(value);
        }

        public string Message()
        {
            return this.꽫();
        }

        public void SetMessage(string value)
        {
            this.꽀(value);
        }

        public object Data()
        {
            return this.꼨();
        }

        public void SetData(object value)
        {
            this.꽀(value);
        }
    }
}
