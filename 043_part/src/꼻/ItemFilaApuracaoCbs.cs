namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorApuracaoCbs): one pending item of the CBS assessment
    /// queue: its code (꽀()), the company sequence its debits are written under (꽫()), the
    /// attempts made so far (꼨()) and its JSON content (꼻(), an ApuracaoCbs).
    /// </summary>
    public class ItemFilaApuracaoCbs
    {
        private readonly long codigo;
        private readonly long sequencia;
        private readonly int tentativas;
        private readonly string conteudo;

        public ItemFilaApuracaoCbs(long codigo, long sequencia, int tentativas, string conteudo)
        {
            this.codigo = codigo;
            this.sequencia = sequencia;
            this.tentativas = tentativas;
            this.conteudo = conteudo;
        }

        public long 꽀()
        {
            return this.codigo;
        }

        public long 꽫()
        {
            return this.sequencia;
        }

        public string 꼻()
        {
            return this.conteudo;
        }

        public int 꼨()
        {
            return this.tentativas;
        }
    }
}
