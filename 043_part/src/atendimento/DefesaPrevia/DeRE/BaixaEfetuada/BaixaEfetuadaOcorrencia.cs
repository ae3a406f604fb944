namespace atendimento.DefesaPrevia.DeRE.BaixaEfetuada
{
    /// <summary>
    /// One occurrence the web service reported for a write-off file: its code, the field it is
    /// about, its message and its kind.
    /// </summary>
    public class BaixaEfetuadaOcorrencia
    {
        private readonly int cdOcorrencia;
        private readonly string cdCampo;
        private readonly string dsMensagem;
        private readonly string tpOcorrencia;

        public BaixaEfetuadaOcorrencia(int cdOcorrencia, string cdCampo, string dsMensagem, string tpOcorrencia)
        {
            this.cdOcorrencia = cdOcorrencia;
            this.cdCampo = cdCampo;
            this.dsMensagem = dsMensagem;
            this.tpOcorrencia = tpOcorrencia;
        }

        public int getCdOcorrencia()
        {
            return this.cdOcorrencia;
        }

        public string getCdCampo()
        {
            return this.cdCampo;
        }

        public string getDsMensagem()
        {
            return this.dsMensagem;
        }

        public string getTpOcorrencia()
        {
            return this.tpOcorrencia;
        }
    }
}
