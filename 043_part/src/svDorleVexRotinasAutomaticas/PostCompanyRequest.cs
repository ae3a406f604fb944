namespace atendimento.Transmissao.Banking.Request
{
    /// <summary>A company as sent to the banking partner (IncluirPessoaJuridica, POST/PATCH/PUT).</summary>
    public class PostCompanyRequest
    {
        public string Id { get; set; }

        public float Latitude { get; set; }

        public float Longitude { get; set; }

        public string StartDate { get; set; }

        public float Wage { get; set; }

        public string Email { get; set; }

        public string Type { get; set; }
    }
}
