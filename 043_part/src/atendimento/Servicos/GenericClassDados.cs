namespace atendimento.Comum
{
    /// <summary>The report an Onvio service keeps of its last call: the error and the message.</summary>
    public class GenericClassDados
    {
        private string erro = string.Empty;
        private string mensagem = string.Empty;

        public void DefinirErro(string erro)
        {
            this.erro = erro;
        }

        public string ObterErro()
        {
            return this.erro;
        }

        public void DefinirMensagem(string mensagem)
        {
            this.mensagem = mensagem;
        }

        public string ObterMensagem()
        {
            return this.mensagem;
        }
    }
}
