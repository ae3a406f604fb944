namespace atendimento.DefesaPrevia.DeRE.BaixaEfetuada
{
    /// <summary>
    /// The DRE conversion a write-off file belongs to: the company every query and command of the
    /// file is filtered by.
    /// </summary>
    public class AssistenteConversaoDRE
    {
        private readonly long cdEmpresa;

        public AssistenteConversaoDRE(long cdEmpresa)
        {
            this.cdEmpresa = cdEmpresa;
        }

        public long getCdEmpresa()
        {
            return this.cdEmpresa;
        }
    }
}
