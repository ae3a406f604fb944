namespace 꽀
{
    /// <summary>A file of an update listing: its address, its name and whether it was downloaded.</summary>
    public class ArquivoAtualizacao
    {
        private string endereco;
        private string nome;
        private bool baixado;

        public string 꽫() { return this.endereco; }
        public void 꽫(string endereco) { this.endereco = endereco; }

        public string 꽀() { return this.nome; }
        public void 꽀(string nome) { this.nome = nome; }

        public bool 꼻() { return this.baixado; }
        public void 꽀(bool baixado) { this.baixado = baixado; }
    }
}
