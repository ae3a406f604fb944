namespace atendimento.Models
{
    /// <summary>The address of a company of the BrClient load.</summary>
    public class EnderecoModel
    {
        public string Cep { get; set; }
        public string Bairro { get; set; }
        public string Natureza { get; set; }
        public string ComplementoEndereco { get; set; }
        public string Numero { get; set; }
        public string Logradouro { get; set; }
        public string Origem { get; set; }
        public string OrigemDados { get; set; }
        public string OrigemDadosEsocial { get; set; }
    }
}
