namespace atendimento.Transmissao.Banking.Request
{
    /// <summary>An individual as sent to the banking partner (IncluirPessoaFisica, PUT).</summary>
    public class PostPeopleRequest
    {
        public string Name { get; set; }

        public string Document { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Birthday { get; set; }
    }
}
