namespace 꼨
{
    /// <summary>
    /// The participant entity table one STP_DominioPay (ResolvedorContaParticipante) command runs on, written from that
    /// caller: the table name (꽀), the column suffix of that table (꽒), and the command pieces it
    /// sets: a select is 꼻 followed by its key part 꼨; an update is 꽫 followed by its condition 꼻;
    /// an insert is 꽫 (the columns) followed by 꾈 (the values).
    /// </summary>
    public class TabelaEntidadeParticipante
    {
        private string nome;
        private string sufixo;
        private string consulta;
        private string chave;
        private string atualizacao;
        private string destino;

        public string 꽀() { return this.nome; }

        public void 꽀(string valor) { this.nome = valor; }

        public string 꽒() { return this.sufixo; }

        public void 꽒(string valor) { this.sufixo = valor; }

        public void 꼻(string valor) { this.consulta = valor; }

        public void 꼨(string valor) { this.chave = valor; }

        public void 꽫(string valor) { this.atualizacao = valor; }

        public void 꾈(string valor) { this.destino = valor; }

        /// <summary>
        /// The select with its key part, as the repository runs it.
        /// </summary>
        internal string Consulta() { return this.consulta + this.chave; }

        internal string Atualizacao() { return this.atualizacao + this.consulta; }

        internal string Inclusao() { return this.atualizacao + this.destino; }
    }
}
