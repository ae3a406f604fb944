namespace 꼻
{
    /// <summary>
    /// One occurrence of an EFD-Reinf return (the Reinf counterpart of DeREOcorrencia): its
    /// sequence, the event code it refers to, its message, its code, the key of the event and its
    /// kind. ReinfEnvioLote records it.
    /// </summary>
    public class ReinfOcorrencia
    {
        private int sequencia;
        private int codigoEvento;
        private string mensagem;
        private string codigo;
        private string chave;
        private string tipo;

        public int 꽀() => this.sequencia;

        public void 꽀(int sequencia) => this.sequencia = sequencia;

        public int 꽫() => this.codigoEvento;

        public void 꽫(int codigoEvento) => this.codigoEvento = codigoEvento;

        public string 꼻() => this.mensagem;

        public void 꽀(string mensagem) => this.mensagem = mensagem;

        public string 꼨() => this.codigo;

        public void 꽫(string codigo) => this.codigo = codigo;

        public string 꽒() => this.chave;

        public void 꼻(string chave) => this.chave = chave;

        public string 꾈() => this.tipo;

        public void 꼨(string tipo) => this.tipo = tipo;
    }
}
