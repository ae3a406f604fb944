namespace 꽫
{
    /// <summary>
    /// A document (form) sent to GarveLia for an action: its form type, the path and body of its
    /// request, the identifier GarveLia gave it, the command it answers and the action it came
    /// from; whether it is an update of one already sent.
    /// </summary>
    public class FormularioIntegracao
    {
        private readonly global::꽀.DadosAcaoServico acao;
        private readonly int tipo;
        private readonly string caminho;
        private readonly string corpo;
        private readonly string comando;
        private readonly bool atualizacao;
        private string id;

        public FormularioIntegracao(global::꽀.DadosAcaoServico acao, int tipo, string caminho, string corpo, string comando, bool atualizacao, string id)
        {
            this.acao = acao;
            this.tipo = tipo;
            this.caminho = caminho;
            this.corpo = corpo;
            this.comando = comando;
            this.atualizacao = atualizacao;
            this.id = id;
        }

        public int 꽀() => this.tipo;

        public global::꽀.DadosAcaoServico 꽫() => this.acao;

        public string 꼨() => this.caminho;

        public string 꼻() => this.corpo;

        public void 꼻(string id) => this.id = id;

        public string 꽒() => this.id;

        public string 꾈() => this.comando;

        public bool 꽷() => this.atualizacao;
    }
}
