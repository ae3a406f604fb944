using 꼻;
using 꽷;

namespace 꽇
{
    public class BaseConfigurations : ProcessarAcaoOnvioServico
    {
        /// <summary>
        /// Fills the four configuration slots of the base type when it is created.
        /// </summary>
        public BaseConfigurations()
        {
            this.FinancialTransactionLastDateRepository = new AcaoCargaInicialOnvioServico();
            this.꼨꽂 = new MontarSelectOnvioServico();
            this.ControleXml = new ControleXmlOnvioServico();
            this.꼨꾄 = new LeitorRespostaApi();
        }
    }
}
