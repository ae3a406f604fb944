/*
 * Configures the inherited processing pipeline by assigning new instances of a transfer processor,
 * a select builder, an XML controller and an API response reader.
 */
using 꼻;
using 꽷;

namespace 꽇
{
    public class BaseConfigurations : ProcessarAcaoOnvioServico
    {
        public BaseConfigurations()
        {
            this.ProcessadorTransferencia = new AcaoCargaInicialOnvioServico();
            this.MontadorSelect = new MontarSelectOnvioServico();
            this.ControleXml = new ControleXmlOnvioServico();
            this.LeitorRespostaApi = new LeitorRespostaApi();
        }
    }
}
