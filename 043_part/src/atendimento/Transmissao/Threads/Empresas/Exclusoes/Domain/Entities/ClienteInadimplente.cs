namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities
{
    /// <summary>One delinquent client whose deleted data is to be restored: its company code and name.</summary>
    public class ClienteInadimplente
    {
        public int CodigoEmpresa { get; set; }

        public string Nome { get; set; }

        /// <summary>"code - name", as the restoration's log shows the client.</summary>
        public string ObterDescricao()
        {
            return this.CodigoEmpresa + " - " + this.Nome;
        }
    }
}
