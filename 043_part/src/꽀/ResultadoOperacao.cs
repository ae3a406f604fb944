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

        public bool Sucesso()
        {
            return this.sucesso;
        }

        public void DefinirSucesso(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public long Codigo()
        {
            return this.codigo;
        }

        public void DefinirCodigo(long codigo)
        {
            this.codigo = codigo;
        }

        public string Mensagem()
        {
            return this.mensagem;
        }

        public void DefinirMensagem(string mensagem)
        {
            this.mensagem = mensagem;
        }

        public object Dados()
        {
            return this.dados;
        }

        public void DefinirDados(object dados)
        {
            this.dados = dados;
        }
    }
}
