namespace 꽀
{
    /// <summary>A file of an update listing: its address, its name and whether it was downloaded.</summary>
    public class ArquivoAtualizacao
    {
        private string endereco;
        private string nome;
        private bool baixado;

        public string Endereco() { return this.endereco; }
        public void DefinirEndereco(string endereco) { this.endereco = endereco; }

        public string Nome() { return this.nome; }
        public void DefinirNome(string nome) { this.nome = nome; }

        public bool Baixado() { return this.baixado; }
        public void DefinirBaixado(bool baixado) { this.baixado = baixado; }
    }
}
