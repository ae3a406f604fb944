namespace 꽀
{
    /// <summary>
    /// Outcome of an operation (a request, a queue step): whether it succeeded, a numeric code
    /// (an HTTP status or a return code), a message and the data it produced.
    /// </summary>
    public class ResultadoOperacao
    {
        private bool sucesso;
        private long codigo;
        private string mensagem = string.Empty;
        private object dados;

        public ResultadoOperacao()
        {
        }

        public ResultadoOperacao(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public ResultadoOperacao(bool sucesso, string mensagem)
        {
            this.sucesso = sucesso;
            this.mensagem = mensagem;
        }

        public bool 꽀()
        {
            return this.sucesso;
        }

        public void 꽀(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public long 꼻()
        {
            return this.codigo;
        }

        public void 꽀(long codigo)
        {
            this.codigo = codigo;
        }

        public string 꽫()
        {
            return this.mensagem;
        }

        public void 꽀(string mensagem)
        {
            this.mensagem = mensagem;
        }

        public object 꼨()
        {
            return this.dados;
        }

        public void 꽀(object dados)
        {
            this.dados = dados;
        }
    }
}
